// Stand-in for Easy Feedback Form (EasyFeedback): the form component, referenced by the menus; nothing is sent.
using UnityEngine;

namespace EasyFeedback
{
    public class FeedbackForm : MonoBehaviour { }
}
