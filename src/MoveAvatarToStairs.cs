/*
 * When the scene is entered from the scene named upFloorSceneName, this moves the avatar beside
 * the stairs on x, centers the main camera on the stairs' x, and refreshes the avatar positioning.
 */
using System;
using UnityEngine;
using TabTale.SceneManager;
using TabTale.CityGirl;

public class MoveAvatarToStairs : GameView {

    public Transform avatarTransform;
    public Transform stairsTransform;
    public float offset = -0.5f;
    public string upFloorSceneName = string.Empty;

    [Inject]
    public ISceneManager ISceneManager{get;set;}

    protected override void Start()
    {
        base.Start();

        if (ISceneManager.PreviousScene == upFloorSceneName)
        {
            PositionAvatarAndCameraAtStairs();
        }
    }

    private void PositionAvatarAndCameraAtStairs()
    {
        Vector3 pos = avatarTransform.position;
        // Only x changes; for example, stairs at x 4 with the default offset of -0.5 put the
        // avatar at 3.5, and y and z keep their values.
        pos.x = stairsTransform.position.x + offset;
        avatarTransform.position = pos;

        Vector3 camera = Camera.main.transform.position;
        camera.x = stairsTransform.position.x;
        Camera.main.transform.position = camera;

        UnityEngine.Object.FindObjectOfType<AvatarPositioning>().RefreshPosition();
    }
}
