// Stand-in for Unity's UI: UnityEngine.UI Text, Image, Button and Toggle (plain, for running the game's scripts on
// .NET). Nothing is drawn; the host reads the values.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour { }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        // Clamped to [0, 1].
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public abstract class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;
        public bool isOn { get => m_IsOn; set => m_IsOn = value; }
    }
}
