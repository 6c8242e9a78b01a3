// Stand-in for the TextMeshPro asset's UI text components: they hold the text and colour they show.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        [SerializeField] protected string m_text;
        [SerializeField] protected Color m_fontColor = Color.white;

        public string text { get { return m_text; } set { m_text = value; } }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
