/*
 * Runs one text command line at a time against the running game and writes any error or scene
 * listing to the given writer. Run splits the line into words and switches on the first word. It
 * resolves object paths through Engine.Find and acts through Pointer, Input or the UI components.
 * Bad command lines raise CommandError, which Run turns into an "error:" line. A command that
 * acts, or that throws a game exception, is followed by REACTION_TIME of simulated time. Show
 * prints only the active branches in which some object displays a value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The input commands of the device stand-in, one a line. The example reads them from standard
/// input; tests call Run with the same lines.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Simulated time run after every command that acts, so that the game reacts to it (a key is
    /// down the next frame, a fade lasts 0.3 s, a scene loads at the end of the frame).
    /// </summary>
    public const float REACTION_TIME = 0.5f;

    /// <summary>
    /// Runs one command line. Returns false when the line is `quit`.
    /// </summary>
    public static bool Run(string line, TextWriter output)
    {
        line = line.Trim();
        if (line.Length == 0)
            return true;
        // A null separator splits on any whitespace, and RemoveEmptyEntries drops runs of spaces,
        // so "click   A/B  right" gives ["click", "A/B", "right"].
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        string command = words[0];
        try
        {
            switch (command)
            {
                case "quit":
                    return false;
                case "show":
                    // The path is the rest of the line, not words[1], so a path containing spaces
                    // still works; show returns without running any reaction time.
                    Show(words.Length > 1 ? line.Substring(command.Length).Trim() : null, output);
                    return true;
                case "wait":
                    // Returns at once, so the waited seconds are not followed by an extra
                    // REACTION_TIME.
                    Engine.Run(ParseFloat(Arg(words, 1)));
                    return true;
                case "click":
                case "down":
                case "up":
                    GameObject target = Target(Arg(words, 1), output);
                    // Target has already printed the error; returning here skips the reaction
                    // time.
                    if (target == null)
                        return true;
                    PointerEventData.InputButton button = PointerEventData.InputButton.Left;
                    if (words.Length > 2)
                    {
                        // The optional button word must be exactly "right"; any other word is an
                        // error, and no word means Left.
                        if (words[2] != "right")
                            throw new CommandError("unknown button '" + words[2] + "' (only 'right')");
                        button = PointerEventData.InputButton.Right;
                    }
                    if (command == "click")
                        Pointer.Click(target, button);
                    else if (command == "down")
                        Pointer.Down(target, button);
                    else
                        Pointer.Up(target, button);
                    // break, unlike return, leads to the Engine.Run(REACTION_TIME) after the
                    // switch.
                    break;
                case "enter":
                case "exit":
                    target = Target(Arg(words, 1), output);
                    if (target == null)
                        return true;
                    if (command == "enter")
                        Pointer.Enter(target);
                    else
                        Pointer.Exit(target);
                    break;
                case "drag":
                    GameObject from = Target(Arg(words, 1), output);
                    // Both paths are resolved before the null check, so when both are missing both
                    // errors are printed.
                    GameObject to = Target(Arg(words, 2), output);
                    if (from == null || to == null)
                        return true;
                    if (words.Length > 3 && words[3] != "right")
                        throw new CommandError("unknown button '" + words[3] + "' (only 'right')");
                    // The check above guarantees that any fourth word is "right", so its mere
                    // presence selects the right button.
                    Pointer.Drag(from, to, words.Length > 3 ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left);
                    break;
                case "key":
                    KeyCode key;
                    // Arg throws first when the key word is missing, so words[1] below is safe;
                    // the parse ignores case, so "space" gives KeyCode.Space.
                    if (!Enum.TryParse(Arg(words, 1), true, out key))
                        throw new CommandError("unknown KeyCode '" + words[1] + "'");
                    if (words.Length > 2)
                    {
                        // Held down for that many seconds, then released.
                        Input.SetKey(key, true);
                        Engine.Run(ParseFloat(words[2]));
                        Input.SetKey(key, false);
                    }
                    else
                        Input.PressKey(key);
                    break;
                case "type":
                    target = Target(Arg(words, 1), output);
                    if (target == null)
                        return true;
                    InputField field = target.GetComponent<InputField>();
                    if (field == null)
                    {
                        // A target without an InputField is reported but is not a CommandError,
                        // and it gets no reaction time.
                        output.WriteLine("error: no InputField on " + words[1]);
                        return true;
                    }
                    // The field takes the focus, gets the text typed, then the edit ends
                    // (onEndEdit).
                    string text = words.Length > 2 ? line.Substring(line.IndexOf(words[1], command.Length) + words[1].Length).Trim() : string.Empty;
                    field.ActivateInputField();
                    field.text = text;
                    field.DeactivateInputField();
                    break;
                case "set":
                    // What the player does by dragging a slider, picking a dropdown option or
                    // ticking a toggle.
                    target = Target(Arg(words, 1), output);
                    if (target == null)
                        return true;
                    string value = Arg(words, 2);
                    // The component checks run in the order Slider, Dropdown, Toggle, and the
                    // first one found takes the value.
                    if (target.GetComponent<Slider>() != null)
                        target.GetComponent<Slider>().value = ParseFloat(value);
                    else if (target.GetComponent<Dropdown>() != null)
                        target.GetComponent<Dropdown>().value = (int)ParseFloat(value);
                    else if (target.GetComponent<Toggle>() != null)
                        target.GetComponent<Toggle>().isOn = value == "on";
                    else
                        throw new CommandError("no Slider, Dropdown or Toggle on " + words[1]);
                    break;
                case "wheel":
                    Input.Scroll(ParseFloat(Arg(words, 1)));
                    break;
                default:
                    // An unknown command is reported without running any reaction time.
                    output.WriteLine("error: unknown command '" + command + "'");
                    return true;
            }
        }
        catch (CommandError e)
        {
            // Returning here skips the reaction time, so a rejected line leaves the simulation
            // untouched.
            output.WriteLine("error: " + e.Message);
            return true;
        }
        catch (Exception e)
        {
            // An exception of the game's code, which the player would only log.
            output.WriteLine("exception: " + e);
        }
        // Reached after a break or after a game exception, never after an early return.
        Engine.Run(REACTION_TIME);
        return true;
    }

    private static string Arg(string[] words, int index)
    {
        // index is the argument's position after the command word, so "drag A" fails with "'drag'
        // needs 2 arguments".
        if (index >= words.Length)
            throw new CommandError("'" + words[0] + "' needs " + index + " argument" + (index > 1 ? "s" : string.Empty));
        return words[index];
    }

    private static float ParseFloat(string s)
    {
        float value;
        // The invariant culture makes "0.5" parse whatever the machine's locale, and
        // NumberStyles.Float also accepts a sign, an exponent and surrounding spaces.
        if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            throw new CommandError("not a number: '" + s + "'");
        return value;
    }

    /// <summary>
    /// A command line that cannot be run as written.
    /// </summary>
    private class CommandError : Exception
    {
        public CommandError(string message) : base(message)
        {
        }
    }

    private static GameObject Target(string path, TextWriter output)
    {
        GameObject go = Engine.Find(path);
        // Null is returned after the message, and the caller only has to return.
        if (go == null)
            output.WriteLine("error: no object at '" + path + "'");
        return go;
    }

    /// <summary>
    /// Prints the active objects under the path (or under every root) that show something, with
    /// what they show, one an indented line.
    /// </summary>
    public static void Show(string path, TextWriter output)
    {
        List<GameObject> roots = new List<GameObject>();
        if (path == null)
        {
            roots.AddRange(Engine.SceneRoots());
        }
        else
        {
            GameObject go = Engine.Find(path);
            if (go == null)
            {
                output.WriteLine("error: no object at '" + path + "'");
                return;
            }
            // An inactive target is named with "(inactive)" instead of being listed.
            if (!go.activeInHierarchy)
            {
                output.WriteLine(path + " (inactive)");
                return;
            }
            roots.Add(go);
        }
        StringBuilder sb = new StringBuilder();
        foreach (GameObject root in roots)
        {
            // Scene roots can be inactive, and they are skipped along with everything under them.
            if (root.activeInHierarchy)
                ShowObject(root, 0, sb);
        }
        output.Write(sb.ToString());
    }

    /// <summary>
    /// Appends the object's line and its children's; returns false (and appends nothing) when
    /// neither it nor any descendant shows anything.
    /// </summary>
    private static bool ShowObject(GameObject go, int depth, StringBuilder sb)
    {
        // start marks where this object's text begins, so the whole subtree can be cut off if
        // nothing in it shows a value.
        int start = sb.Length;
        string values = Values(go);
        // The line is written before the children are known; it stays only if it or a descendant
        // has a value.
        sb.Append(' ', depth * 2).Append(go.name);
        if (values.Length > 0)
            sb.Append(": ").Append(values);
        sb.Append('\n');
        bool shown = values.Length > 0;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            GameObject child = t.GetChild(i).gameObject;
            // activeSelf is enough here because the parent is already active in the hierarchy.
            if (child.activeSelf && ShowObject(child, depth + 1, sb))
                shown = true;
        }
        if (!shown)
            sb.Length = start;
        return shown;
    }

    private static string Values(GameObject go)
    {
        List<string> values = new List<string>();
        Text text = go.GetComponent<Text>();
        // Text that is disabled or empty adds nothing.
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
            values.Add(Quote(text.text));
        InputField input = go.GetComponent<InputField>();
        // An InputField is always listed, even when empty, as input "".
        if (input != null)
            values.Add("input " + Quote(input.text ?? string.Empty));
        Slider slider = go.GetComponent<Slider>();
        if (slider != null)
            values.Add("slider " + slider.value.ToString(CultureInfo.InvariantCulture));
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null)
            values.Add("toggle " + (toggle.isOn ? "on" : "off"));
        Dropdown dropdown = go.GetComponent<Dropdown>();
        if (dropdown != null)
            values.Add("dropdown " + dropdown.value);
        Button button = go.GetComponent<Button>();
        // Buttons are listed only when they are not interactable.
        if (button != null && !button.interactable)
            values.Add("interactable=false");
        // With no values the join is "", which ShowObject reads as showing nothing.
        return string.Join(", ", values);
    }

    private static string Quote(string s)
    {
        // Backslashes are escaped first so that the escapes added after them are not doubled; a CR
        // is dropped and a LF becomes \n, so text a"b followed by a newline and c prints as
        // "a\"b\nc".
        return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "\\n") + "\"";
    }
}
