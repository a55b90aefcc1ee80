// Stand-in for Sunshine (shadows): a component the game only removes when shadows are off; no shadows are drawn.
using UnityEngine;

public class Sunshine : MonoBehaviour
{
}
