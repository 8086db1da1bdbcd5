using UnityEngine;

// The arrow that points the way; GameController hides it with the message label.
public class BackAndForth : MonoBehaviour
{
}
