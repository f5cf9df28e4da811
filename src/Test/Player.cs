/*
 * Holds scene references for a test player's label, target and progress bar.
 */
namespace Test
{
    using UnityEngine;
    using UnityEngine.UI;

    public class Player : MonoBehaviour
    {
        public TextMesh state;
        public Transform target;
        public Image progressBar;
    }
}
