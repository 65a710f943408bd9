using UnityEngine;

namespace com.veldefen.input
{
    /// <summary>
    /// Marks where the last press started; development builds only.
    /// </summary>
    public class DebugCircle : MonoBehaviour
    {
        public void SetPosition(Vector2 screenPosition)
        {
            var position = Camera.main.ScreenToWorldPoint(screenPosition);
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }
    }
}
