using UnityEngine;
using System.Collections.Generic;

public class Info : MonoBehaviour
{

    [SerializeField]
    private Renderer[] customRenderers;
    [SerializeField]
    private Color color;
    [SerializeField]
    private string[] info;


    public Renderer[] GetCustomRenderers()
    {
        return customRenderers;
    }

    public Color GetColor()
    {
        return color;
    }

    /// <summary>
    /// Returns the lines joined with a trailing newline each; an empty array gives an empty string.
    /// </summary>
    public string GetInfoText()
    {
        //possible variable values that you wish to use in the text on runtime
        Dictionary<string, object> variables = new Dictionary<string, object>();

        string text = string.Empty;        //text to display, return value

        foreach (string s in info)
        {

            //`s` is a line of text, it may include variables to replace
            //e.g. "Health = health" health here is a placeholder to be replaced by the value of the variable from the variables map

            string value = s;
            //replace variables in the line of text
            foreach (string key in variables.Keys)
            {
                // Plain substring replace: a key also matches inside longer words, and later keys
                // see text produced by earlier ones.
                value = value.Replace(key, variables[key].ToString());
            }
            text += value + "\n";
        }
        return text;
    }
}
