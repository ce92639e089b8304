// Stand-in for Unity's UI package: Text and Dropdown as plain holders of what the scripts set and read.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = string.Empty;
        public Color color;
    }

    public class Dropdown : Component
    {
        public int value;
        public List<string> Options = new List<string>();
    }
}
