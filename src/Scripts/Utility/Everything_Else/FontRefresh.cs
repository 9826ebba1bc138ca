/*
 * Holds references to a UI Text and a TextMesh; its Awake, OnEnable and OnDisable bodies are
 * empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalneRex
{
    public class FontRefresh : MonoBehaviour
    {
        public UnityEngine.UI.Text _uiText;
        public TextMesh _meshText;

        public void Awake()
        {
        }

        public void OnEnable()
        {
        }

        public void OnDisable()
        {
        }
    }
}
