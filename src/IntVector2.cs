using UnityEngine;

// <summary>
// Vector2的な int.
// </summary>
public class IntVector2 : MonoBehaviour
{
    /// <summary>
    /// Holds no fields; the class body is only the two empty Unity callbacks.
    /// </summary>
    void Start()
    {

    }

    void Update()
    {

    }
}
