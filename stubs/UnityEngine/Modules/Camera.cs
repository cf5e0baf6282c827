// Stand-in for UnityEngine.Camera: an orthographic camera that maps screen and world points with its transform; nothing is drawn.
namespace UnityEngine
{
    // The view is orthographic: the camera sees 2 * orthographicSize world units from the bottom to the top of the
    // Screen, looking along transform.forward, with transform.right and transform.up as the screen's x and y.
    // A camera rotated by Euler(90, 0, 0) looks straight down, with screen x along world x and screen y along world z.
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The first enabled camera tagged "MainCamera" on an active object, or null.
        public static Camera main
        {
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                    if (camera.enabled && camera.CompareTag("MainCamera")) return camera;
                return null;
            }
        }

        float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

        // A ray from the camera's plane through the pixel, along the camera's forward direction.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Transform t = transform;
            float s = UnitsPerPixel;
            Vector3 origin = t.position
                + t.right * ((position.x - Screen.width * 0.5f) * s)
                + t.up * ((position.y - Screen.height * 0.5f) * s);
            return new Ray(origin, t.forward);
        }

        // x and y run from 0 to 1 across the view (0.5 at its centre); z is the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 d = position - t.position;
            float viewHeight = 2f * orthographicSize;
            return new Vector3(
                Vector3.Dot(d, t.right) / (viewHeight * aspect) + 0.5f,
                Vector3.Dot(d, t.up) / viewHeight + 0.5f,
                Vector3.Dot(d, t.forward));
        }
    }
}
