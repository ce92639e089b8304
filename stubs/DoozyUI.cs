// Stand-in for DoozyUI, the UI animation package: an element is only shown or hidden, at once, with no
// animation, and the static UIManager shows and hides the live elements by name and category.
using System.Linq;
using UnityEngine;

namespace DoozyUI
{
    public class UIElement : MonoBehaviour
    {
        public string Name, Category;
        public bool Visible = true;

        public void Show(bool instant)
        {
            Visible = true;
        }

        public void Hide(bool instant)
        {
            Visible = false;
        }
    }

    public static class UIManager
    {
        public static void ShowUiElement(string name, string category)
        {
            Find(name, category).ForEach(element => element.Show(false));
        }

        public static void HideUiElement(string name, string category)
        {
            Find(name, category).ForEach(element => element.Hide(false));
        }

        private static System.Collections.Generic.List<UIElement> Find(string name, string category)
        {
            return Engine.Live.OfType<UIElement>().Where(element => element.Name == name && element.Category == category).ToList();
        }
    }
}
