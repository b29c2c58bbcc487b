// Stand-in for the HyphenationJpn plug-in (Japanese line breaking): breaks the text into lines of
// at most lineLength characters, never starting a line with a closing mark, into the Text beside it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HyphenationJpn : MonoBehaviour
{
    private const string ClosingMarks = "、。，．」』）！？ーぁぃぅぇぉっゃゅょゎァィゥェォッャュョヮ";

    public int lineLength = 12;

    public void GetText(string text)
    {
        var lines = new List<string>();
        foreach (string paragraph in text.Split('\n'))
        {
            int start = 0;
            while (paragraph.Length - start > lineLength)
            {
                int end = start + lineLength;
                while (end > start + 1 && ClosingMarks.IndexOf(paragraph[end]) >= 0) end--;
                lines.Add(paragraph.Substring(start, end - start));
                start = end;
            }
            lines.Add(paragraph.Substring(start));
        }
        GetComponent<Text>().text = string.Join("\n", lines);
    }
}
