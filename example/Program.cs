using System;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The player's part: loads build scene 0 and runs frames on the commands read from standard input,
/// one a line, until its end. The log goes to standard output.
///   wait N                    run N frames
///   hold INPUT... N           hold axes (Vertical=1, Mouse_X=5), buttons (Fire1) or keys (Escape) for N frames
///   press INPUT...            hold these inputs until they are released
///   release INPUT...          let them go, then one frame
///   click NAME                click the active button with that name or label
///   set NAME VALUE            set the active slider (a number), toggle (on|off) or dropdown (an option index)
///   focus lost | focus back   the window loses or regains focus
///   overlay open | close      the Steam overlay opens or closes
///   screen                    print the scene, the active texts, controls and images that show something,
///                             the player's position, heading and crosshair, and the camera's pitch (up is
///                             positive) and field of view
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), "turret-game-example", "saves");
        Scenes.Register();
        SceneManager.LoadScene(Scenes.Logos);
        Host.Step();
        string line;
        while ((line = Console.ReadLine()) != null) run(line.Trim());
    }

    static void frames(int count)
    {
        for (int i = 0; i < count; i++) Host.Step();
    }

    static void run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        Console.WriteLine("> " + line);
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "wait": frames(int.Parse(words[1])); break;
            case "hold":
                hold(words[1..^1], true);
                frames(int.Parse(words[^1]));
                hold(words[1..^1], false);
                frames(1);
                break;
            case "press": hold(words[1..], true); break;
            case "release": hold(words[1..], false); frames(1); break;
            case "click":
                Button button = UnityEngine.Object.FindObjectsOfType<Button>()
                    .FirstOrDefault(b => b.interactable && (b.name == rest || b.GetComponentInChildren<Text>()?.text == rest));
                if (button) button.onClick.Invoke();
                else Console.WriteLine("no button " + rest);
                frames(1);
                break;
            case "set":
                string name = string.Join(" ", words[1..^1]);
                Selectable control = UnityEngine.Object.FindObjectsOfType<Selectable>()
                    .FirstOrDefault(c => c.name == name && c is (Slider or Toggle or Dropdown) && !inClosedMenu(c.transform));
                if (control is Slider slider) slider.value = float.Parse(words[^1]);
                else if (control is Toggle toggle) toggle.isOn = words[^1] == "on";
                else if (control is Dropdown dropdown) dropdown.value = int.Parse(words[^1]);
                else Console.WriteLine("no control " + name);
                frames(1);
                break;
            case "focus": Host.SetFocus(rest != "lost"); frames(1); break;
            case "overlay": SteamAPI.PostCallback(new GameOverlayActivated_t { m_bActive = (byte)(rest == "open" ? 1 : 0) }); frames(1); break;
            case "screen": screen(); break;
            default: Console.WriteLine("unknown command " + words[0]); break;
        }
    }

    static void hold(string[] inputs, bool held)
    {
        foreach (string input in inputs.Select(i => i.Replace('_', ' ')))
        {
            string[] axis = input.Split('=');
            if (axis.Length == 2) Host.SetAxis(axis[0], held ? float.Parse(axis[1]) : 0f);
            else if (Enum.TryParse(input, out KeyCode key)) Host.SetKey(key, held);
            else Host.SetButton(input, held);
        }
    }

    static bool inClosedMenu(Transform t) => t != null && (t.GetComponent<Menu>() is Menu menu && !menu.IsOpen || inClosedMenu(t.parent));

    static void screen()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name + ", time scale " + Time.timeScale);
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text != "" && !inClosedMenu(t.transform)))
            Console.WriteLine($"  {text.name}: {text.text.Replace("\n", " / ")}");
        foreach (Selectable control in UnityEngine.Object.FindObjectsOfType<Selectable>().Where(c => !inClosedMenu(c.transform)))
        {
            if (control is Slider slider) Console.WriteLine($"  slider {slider.name}: {slider.value}");
            else if (control is Toggle toggle) Console.WriteLine($"  toggle {toggle.name}: {(toggle.isOn ? "on" : "off")}");
            else if (control is Dropdown dropdown) Console.WriteLine($"  dropdown {dropdown.name}: {dropdown.value} ({dropdown.captionText?.text})");
        }
        foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>()
            .Where(i => i.enabled && (i.sprite || i.color.a < 1f || i.fillAmount < 1f) && !inClosedMenu(i.transform)))
            Console.WriteLine($"  image {image.name}: sprite {(image.sprite ? image.sprite.name : "none")}, alpha {image.color.a:0.##}, fill {image.fillAmount:0.##}");
        foreach (string label in Host.GuiLabels.Where(l => !string.IsNullOrEmpty(l))) Console.WriteLine("  " + label);
        Player player = UnityEngine.Object.FindObjectOfType<Player>();
        if (player)
        {
            Vector3 forward = player.transform.forward;
            Console.WriteLine($"  player at {player.transform.position}, heading {Math.Atan2(forward.x, forward.z) * 180 / Math.PI:0}°, crosshair "
                + (UnityEngine.Object.FindObjectOfType<Crosshair>() ? "shown" : "hidden"));
        }
        if (Camera.main)
            Console.WriteLine($"  camera pitch {Math.Asin(Math.Clamp(Camera.main.transform.forward.y, -1f, 1f)) * 180 / Math.PI:0}°, field of view {Camera.main.fieldOfView:0}°");
    }
}
