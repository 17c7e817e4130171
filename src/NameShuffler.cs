/*
 * In Start, shuffles the names array in place. It then writes the names into the localized text
 * field, each followed by a newline.
 */
using TMPro;
using UnityEngine;

public class NameShuffler : MonoBehaviour
{
    public string[] names;
    public LocalizedText textField;

    public void Start()
    {
        for (int i = 0; i < names.Length; i++)
        {
            // Swaps each position with a random index drawn from the whole array. The upper bound
            // of the int Random.Range is exclusive.
            int rnd = Random.Range(0, names.Length);
            var tempS = names[rnd];
            names[rnd] = names[i];
            names[i] = tempS;
        }
        string s = "";
        foreach (var n in names)
        {
            s += n + "\n";
        }
        textField.ChangeText(s);
    }
}
