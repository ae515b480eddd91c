/*
 * Lights a bonfire once. It awards 200 points, activates the first child, aims the cut-scene
 * camera at the fire, and plays the start sound. After that sound's duration it starts the loop
 * sound and hides the camera again.
 */
using UnityEngine;

public class Bonfire : MonoBehaviour
{
    Camera cutSceneCamera;
    bool isLitUp;

    void PlayBonFireLoopSound()
    {
        GameController.SharedController().soundManager.PlayBonFireLoopSound();

        if (cutSceneCamera)
        {
            cutSceneCamera.gameObject.SetActive(false);
        }
    }

    public void LightUp()
    {
        if (!isLitUp)
        {
            isLitUp = true;
            GameController.SharedController().gameUI.IncreasePoints(200);

            cutSceneCamera = GameController.SharedController().cutSceneCamera;
            transform.GetChild(0).gameObject.SetActive(true);

            if (cutSceneCamera)
            {
                cutSceneCamera.gameObject.SetActive(true);
                // The camera offset is transformed through the fire's transform, so it scales and
                // rotates with the fire before LookAt aims the camera at it.
                cutSceneCamera.transform.position = transform.TransformPoint(transform.forward + new Vector3(0, 4, 1));
                cutSceneCamera.transform.LookAt(transform);
            }

            var duration = GameController.SharedController().soundManager.PlayBonFireStartSound();

            Invoke("PlayBonFireLoopSound", duration);
        }
    }
}
