/*
 * Runs the example's entry point on scripted console input and checks its log: logos then the
 * menu, a loading percentage, the FOV slider set to 90, and an unknown control reported.
 */
using System;
using System.IO;
using Xunit;

public class StartTests : Play
{
    [Fact]
    public void TheExampleRunsTypedInputFromTheLogosIntoTheMenu()
    {
        Console.SetIn(new StringReader("wait 600\nscreen\nclick Options\nset FOV 90\nset Nothing 3\nscreen\n"));
        Program.Main();
        string output = Log();
        Assert.Contains("[scene] loaded Assets/Scenes/Logos.unity", output);
        Assert.Contains("[scene] loaded Assets/Scenes/MainMenu.unity", output);
        Assert.Contains("% complete", output);
        Assert.Contains("slider FOV: 90", output);
        Assert.Contains("field of view 90°", output);
        Assert.Contains("no control Nothing", output);
    }
}
