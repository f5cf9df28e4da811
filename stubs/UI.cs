// Stand-in for Unity's UI: UnityEngine.UI Text, Image, Button and Toggle (plain, for running the game's scripts on
// .NET). Nothing is drawn; the host reads the values.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour { }

    public class Text : Graphic
    {
        [SerializeField] string textValue = "";
        public string text { get => textValue; set => textValue = value ?? ""; }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite spriteValue;
        [SerializeField] float fillAmountValue = 1f;

        public Sprite sprite { get => spriteValue; set => spriteValue = value; }
        // Clamped to [0, 1].
        public float fillAmount { get => fillAmountValue; set => fillAmountValue = Mathf.Clamp01(value); }
    }

    public abstract class Selectable : MonoBehaviour
    {
        [SerializeField] bool interactableValue = true;
        public bool interactable { get => interactableValue; set => interactableValue = value; }
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        [SerializeField] bool isOnValue;
        public bool isOn { get => isOnValue; set => isOnValue = value; }
    }
}
