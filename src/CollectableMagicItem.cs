/*
 * Pickup for a craft item. Start registers a minimap marker and, if the item type is already
 * unlocked in saved data, unlocks and removes the object at once. Collect runs only once: it
 * disables the collider and plays a sound chosen by item group. It then either spins the item fast
 * while its speed tweens down, or triggers an animation and later flies the item upward. A
 * cutscene camera from GameController is placed near the item and re-aimed in Update; two seconds
 * later UnlockItem hides the camera, records the unlock, completes any MiniQuest and destroys the
 * object, while without a camera this happens immediately.
 */
using UnityEngine;
using DG.Tweening;

public class CollectableMagicItem : MonoBehaviour
{
    public CraftItemType itemType;
    public bool canRotate;
    public bool canPlayAnim;

    private bool isCollected;

    private Transform myTransform;

    /// <summary>
    /// Degrees per second when spinning and the base speed when flying; Collect tweens it only in
    /// the spinning case.
    /// </summary>
    private float speed = 20.0f;

    /// <summary>
    /// Added to Vector3.forward and taken as a point in the item's local space for the cutscene
    /// camera, so the default is local (0, 1, 1).
    /// </summary>
    public Vector3 cutsceneCamAddPos = new Vector3(0.0f, 1.0f, 0.0f);

    private const string actionAnimKey = "BlowPetals";

    void Start()
    {
        if (GetComponent<MiniMapItemPlacer>())
        {
            GetComponent<MiniMapItemPlacer>().CreateMiniMapItem();
        }

        myTransform = transform;

        if (MyDataController.IsCraftItemUnlocked(itemType))
        {
            UnlockItem();
        }
    }

    private Camera cutSceneCamera;

    void Update()
    {
        if (canRotate)
        {
            // Spinning and flying are exclusive: an item with canRotate never flies.
            myTransform.Rotate(Vector3.up * Time.deltaTime * speed);
        }
        else if (isFlying)
        {
            // Moves along the item's own up axis at 0.75 of speed, 15 per second with the default
            // 20, because speed is tweened only in the spinning branch.
            myTransform.Translate(myTransform.up * Time.deltaTime * speed * 0.75f, Space.World);
            if (cutSceneCamera)
            {
                // Re-aimed every frame so the camera keeps facing the rising item.
                cutSceneCamera.transform.LookAt(transform);
            }
        }
    }

    void OnDestroy()
    {
        if (GetComponent<MiniMapItemPlacer>())
        {
            GetComponent<MiniMapItemPlacer>().DestroyMiniMapItem();
        }
    }

    void UnlockItem()
    {
        // Also reached from Start for an already unlocked item, before any camera has been
        // fetched, so the check skips it then.
        if (cutSceneCamera)
        {
            cutSceneCamera.gameObject.SetActive(false);
        }

        MyDataController.UnlockCraftItem(itemType);
        if (GetComponent<MiniQuest>())
        {
            GetComponent<MiniQuest>().CompleteMiniQuest();
        }
        // Destroying here also runs OnDestroy, which removes the minimap marker.
        Destroy(gameObject);
    }

    bool isFlying;
    void MoveUp()
    {
        isFlying = true;
    }

    public void Collect()
    {
        if (!isCollected)
        {
            // Set first so any later call returns without repeating sounds, tweens or the unlock.
            isCollected = true;
            GetComponent<Collider>().enabled = false;

            if (itemType == CraftItemType.kElectricityBook ||
                itemType == CraftItemType.kIceBook || 
                itemType == CraftItemType.kFireBook || 
                itemType == CraftItemType.kInvincibilityBook)
            {
                GameController.SharedController().soundManager.PlayBookFoundSound();
            }
            else if (itemType == CraftItemType.kIcePotion || 
                itemType == CraftItemType.kFirePotion || 
                itemType == CraftItemType.kElectricityPotion || 
                itemType == CraftItemType.kInvincibilityPotion)
            {
                GameController.SharedController().soundManager.PlayPotionFoundSound();
                GameController.SharedController().soundManager.PlayNymphFoundSound();
            }
            else if (itemType == CraftItemType.kIceMagicSnow || 
                itemType == CraftItemType.kFireMushroom || 
                itemType == CraftItemType.kElectricityStone || 
                itemType == CraftItemType.kInvincibilityGrass)
            {
                GameController.SharedController().soundManager.PlayMagicItemFoundSound();
            }

            // The start value speed * 20 is read when the tween is created: 20 * 20 = 400, easing
            // to 0 over 4 seconds.
            if (canRotate)
            {
                DOTween.To(
                        (x) =>
                        {
                            speed = x;
                        },
                        speed * 20.0f, 0.0f, 4.0f);
            }
            else if (canPlayAnim)
            {
                GetComponentInChildren<Animator>().SetTrigger(actionAnimKey);
                // Flight begins one second after the animation trigger, called by name through
                // Invoke.
                Invoke("MoveUp", 1.0f);

                // Hides the second child, so the item needs at least two children.
                myTransform.GetChild(1).gameObject.SetActive(false);
            }

            cutSceneCamera = GameController.SharedController().cutSceneCamera;
            if (cutSceneCamera)
            {
                cutSceneCamera.gameObject.SetActive(true);
                cutSceneCamera.transform.position = transform.TransformPoint(Vector3.forward + cutsceneCamAddPos);
                cutSceneCamera.transform.LookAt(transform);
                // The unlock, which hides the camera and destroys the item, waits two seconds
                // while the camera stays on the item.
                Invoke("UnlockItem", 2.0f);
            }
            else
            {
                UnlockItem();
            }
        }
    }
}
