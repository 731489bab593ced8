// Stand-in for Unity's TextMesh Pro package (TMPro): a UI text and a dropdown's selected value.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text;
    }

    public class TMP_Dropdown : Behaviour
    {
        public int value;
    }
}
