/*
 * Loads the dialog prefab under the given parent and sets its text from the line whose id matches.
 */
using UnityEngine;
using UnityEngine.UI;

// A story line of the guide (Resources/Text/PlotDialog.txt, "id=text" a line); a tap closes it.
public class PlotDialog : MonoBehaviour
{
    public static void Create(int id, Transform parent)
    {
        Framework.ResourcesLoadBridge.LoadPrefab("UIPrefabs/PlotDialog", (go, objs) =>
        {
            go.transform.SetParent(parent, false);
            // Every line is scanned. Splitting at the first '=' keeps later '=' signs in the text,
            // and ids are compared after trimming. With duplicate ids the last match wins, and an
            // unknown id leaves the prefab's own text.
            foreach (var line in Resources.Load<TextAsset>("Text/PlotDialog").text.Split('\n'))
            {
                var parts = line.Split('=', 2);
                if (parts.Length == 2 && parts[0].Trim() == id.ToString())
                    go.transform.Find("Text").GetComponent<Text>().text = parts[1].Trim();
            }
        });
    }

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() => Destroy(gameObject));
    }
}
