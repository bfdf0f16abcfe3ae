/*
 * Switches between one scene camera and a set of split-screen cameras by toggling their
 * GameObjects, so only one mode's cameras are active.
 */
using UnityEngine;

public class CameraManager : Singleton<CameraManager> {
    protected CameraManager() { }

    public enum CameraMode {
        SingleScreen,
        SplitScreen
    };

    public Camera sceneCamera;
    public Camera[] splitScreenCameras;

    public CameraMode cameraMode {
        get;
        private set;
    }

    private void Start() {
        // Forced because the property already defaults to SingleScreen, so an unforced call would
        // return without setting any camera.
        SetCameraMode(CameraMode.SingleScreen, true);
    }

    public void SetCameraMode(CameraMode newMode, bool force = false) {
        if (cameraMode == newMode && !force) return;

        cameraMode = newMode;

        sceneCamera.gameObject.SetActive(cameraMode == CameraMode.SingleScreen);

        for (int i = 0; i < splitScreenCameras.Length; i++) {
            splitScreenCameras[i].gameObject.SetActive(cameraMode == CameraMode.SplitScreen);
        }
    }

}
