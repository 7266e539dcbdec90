// Stand-in for the third-party Explodable component, which Disable fetches and nothing calls.
using UnityEngine;

public class Explodable : MonoBehaviour
{
}
