// Stand-in for Unity's UnityEngine.Camera (engine not available here): an orthographic camera whose screen/world
// mapping follows its transform, orthographicSize and the Screen size.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;

        // The first enabled camera on an active object tagged "MainCamera", or null, as Unity's.
        public static Camera main =>
            FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.gameObject.tag == "MainCamera");

        public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

        // position.z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = orthographicSize * 2f, w = h * aspect;
            var local = new Vector3((position.x / Screen.width - 0.5f) * w, (position.y / Screen.height - 0.5f) * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, transform.rotation * Vector3.forward);
        }
    }
}
