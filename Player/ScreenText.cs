// The stand-in for drawing: the active UI objects as text, each with its path, its label's text, and what
// answers a touch (a button, an input, a component with OnClick, or a collider of the 3d world while a camera shows it
// or it has a behaviour).
using System.Linq;
using System.Text;
using UnityEngine;

namespace Player
{
    static class ScreenText
    {
        internal static string Show()
        {
            var text = new StringBuilder();
            foreach (var root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.gameObject.activeInHierarchy))
                Write(root, root.name, 0, text);
            return text.ToString();
        }

        static void Write(Transform t, string path, int depth, StringBuilder text)
        {
            var line = Describe(t.gameObject);
            if (line != null)
            {
                text.Append(' ', depth * 2).Append(path).Append(line).AppendLine();
                depth++;
            }
            foreach (Transform child in t)
                if (child.gameObject.activeSelf)
                    Write(child, path + "/" + child.name, depth, text);
        }

        static string Describe(GameObject go)
        {
            var parts = new StringBuilder();
            var label = go.GetComponent<UILabel>();
            if (label != null && !string.IsNullOrEmpty(label.text))
                parts.Append(" \"").Append(label.text.Replace("\n", " ")).Append('"');
            if (go.GetComponent<UIInput>() != null)
                parts.Append(" [input]");
            else if (go.GetComponent<UIButton>() != null || go.GetComponents<MonoBehaviour>().Any(AnswersClick) || Program.InWorld(go) && (Camera.main != null || go.GetComponent<MonoBehaviour>() != null))
                parts.Append(" [click]");
            return parts.Length > 0 ? parts.ToString() : null;
        }

        static bool AnswersClick(MonoBehaviour behaviour)
        {
            return behaviour != null && behaviour.enabled
                && behaviour.GetType().GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null;
        }
    }
}
