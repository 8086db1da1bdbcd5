using UnityEngine;

// The bonfire of the world; GameController only holds it.
public class BonfireController : MonoBehaviour
{
}
