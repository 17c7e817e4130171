using UnityEngine;

public class UICameraResizer : MonoBehaviour {
    Camera UICamera;
    public float sizeAt169;
    float defaultAspect = 16f / 9;
    // Start is called before the first frame update
    public void Start() {
        UICamera = GetComponent<Camera>();
        // The inspector value is overwritten with the camera's own size at start.
        sizeAt169 = UICamera.orthographicSize;
    }

    // Update is called once per frame
    public void Update() {
        // Narrower than 16:9 grows the ortho size to keep the width, e.g. aspect 4:3 gives size ×
        // 1.333.
        if (UICamera.aspect < defaultAspect) {
            UICamera.orthographicSize = sizeAt169 / (UICamera.aspect / defaultAspect);
        } else {
            UICamera.orthographicSize = sizeAt169;
        }
    }
}
