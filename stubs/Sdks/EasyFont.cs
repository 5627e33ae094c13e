// Stand-in for the EasyFontTextMesh plug-in (text drawn as a mesh): it keeps its text and draws nothing.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
    public string Text { get; set; } = "";
}
