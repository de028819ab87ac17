/*
 * Registers the scenes and prefabs, resets the engine with the persistent data path, loads the
 * scene named by the first argument and runs one frame, then hands each line of standard input to
 * Run until input ends. Run splits a line into a command and object paths, resolves the paths
 * through Engine.Find, and then waits, clicks, drags one object to another's position, or traces a
 * description. Describe builds that description from the object's name, activity, position, scale,
 * each component's state from State, and its children's names. Painted supports State by counting
 * the visible pixels of a painter's texture.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host: what the Unity player does for these scripts. It loads the scene named on the command line
/// (StoryPage when none), runs the frames, and takes the player's input from standard input, one a line:
/// wait SECONDS, click PATH, drag PATH PATH, show PATH.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        Engine.Reset(Application.persistentDataPath);
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "StoryPage");
        Engine.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    public static void Run(string line)
    {
        // Splitting on spaces and tabs with empty entries removed makes "click  A" read like
        // "click A"; a blank line yields no words and is skipped, as is a line whose first word
        // begins with "#".
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        // Every word after the command is looked up as a path, even the seconds of "wait", so
        // targets[i] always lines up with words[i + 1], which the trace below uses to name the
        // missing path.
        GameObject[] targets = words.Skip(1).Select(Engine.Find).ToArray();
        for (int i = 0; i < targets.Length; i++)
        {
            // Only "wait" tolerates unfound objects; for any other command one unknown path drops
            // the whole line after a trace.
            if (targets[i] is null && words[0] != "wait")
            {
                Engine.Trace("input", "no object " + words[i + 1]);
                return;
            }
        }
        switch (words[0])
        {
            case "wait":
                // The invariant culture makes "0.5" mean half a second whatever the machine's
                // locale.
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "click":
                Engine.Click(targets[0]);
                break;
            case "drag":
                // The first object is dragged to the world position of the second, so "drag Tool1
                // Stone" drops Tool1 where Stone stands.
                Engine.Drag(targets[0], targets[1].transform.position);
                break;
            case "show":
                Engine.Trace("show", Describe(targets[0]));
                break;
            default:
                Engine.Trace("input", "unknown command " + words[0]);
                break;
        }
    }

    static string Describe(GameObject go)
    {
        Transform t = go.transform;
        string text = go.name + (go.activeInHierarchy ? "" : " (inactive)") + " at " + t.position + " scale " + t.localScale;
        foreach (Component c in go.GetComponents<Component>())
        {
            string state = State(c);
            if (state != null)
            {
                text += "; " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : "") + " " + state;
            }
        }
        return text + "; children: " + string.Join(" ", Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).name));
    }

    /// <summary>
    /// Every pixel is read once and counted when its alpha is above zero; a 300 × 150 texture takes
    /// 45000 reads.
    /// </summary>
    static int Painted(Texture2D tex)
    {
        int count = 0;
        for (int y = 0; y < tex.height; y++)
        {
            for (int x = 0; x < tex.width; x++)
            {
                count += tex.GetPixel(x, y).a > 0 ? 1 : 0;
            }
        }
        return count;
    }

    static string State(Component c)
    {
        // Cases are tried in order, so Toggle is matched before its base Selectable and a Button
        // falls to the Selectable case. Null leaves the component out of the description; an empty
        // string lists its type name with no state.
        switch (c)
        {
            case SpriteRenderer r: return (r.sprite ? r.sprite.name : "no sprite") + " " + r.color;
            case UnityEngine.UI.Image i: return (i.sprite ? i.sprite.name : "no sprite") + " " + i.color + " fill " + i.fillAmount;
            case UnityEngine.UI.Text x: return "\"" + x.text + "\"";
            case UnityEngine.UI.Toggle g: return g.isOn ? "on" : "off";
            case UnityEngine.UI.Selectable s: return s.interactable ? "interactable" : "not interactable";
            case Spine.Unity.SkeletonAnimation a: return "animation " + a.AnimationName;
            case ParticleSystem p: return p.isPlaying ? "playing" : "stopped";
            case Animator a: return "state " + a.state;
            case Animation a: return "clip " + a.clip;
            // A painter without a render texture is still listed, with no pixel count.
            case RenderTexturePainter p: return p.renderTexture ? Painted(p.renderTexture) + " pixels painted" : "";
            case Collider2D: return "";
            case Transform: return null;
            // Any other Behaviour is listed by name alone; other components that are not
            // behaviours are left out.
            default: return c is Behaviour ? "" : null;
        }
    }
}
