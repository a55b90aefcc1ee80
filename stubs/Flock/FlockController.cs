// Stand-in for FlockController (flocking asset): a component that marks a flock; the game only switches its GameObject on and off. No birds are moved.
using UnityEngine;

public class FlockController : MonoBehaviour
{
}
