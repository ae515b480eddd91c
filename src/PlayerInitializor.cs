/*
 * Builds or swaps the visual character model under this player object. Each model's capsule
 * settings are copied onto the required collider. SetupPlayer adds a tattoo material to the model
 * and attaches a PlayerLocalController whose UI callbacks relay into PlayerController. It then
 * initialises stats and the main camera, and registers the player with the game UI. EditCharacter
 * replaces only the model and re-initialises the action, UI and sound components that depend on
 * it.
 */
using IXTADOR.Player;
using UnityEngine;

[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(Rigidbody))]
public class PlayerInitializor : MonoBehaviour {
    public Transform lookAtTarget;
    public Transform homeTransform;

	/// <summary>
	/// Adds one extra material slot per skinned renderer and fills it with a tattoo material.
	/// Existing materials stay in their original order.
	/// </summary>
	private void InitializeCharacter(GameObject characterPrefab, Texture2D tatoo, Material tatooMat, Vector2 tatooOffset)
	{
        PlayerModelDetails modelDetails = SetupCharacterModel(characterPrefab);

	    foreach (SkinnedMeshRenderer render in modelDetails.myRenderers)
	    {
	        Material[] materials = render.materials;
            // For a renderer with 2 materials, the new array holds 3, and the tattoo goes into
            // index 2.
            Material[] newMaterials = new Material[materials.Length + 1];

            for (int i = 0; i < materials.Length; i++)
            {
                newMaterials[i] = materials[i];
            }

	        // Each renderer gets its own copy of the tattoo material, so changing texture or
	        // offset leaves the shared asset untouched.
	        Material tatooMaterial = Instantiate(tatooMat);
	        tatooMaterial.mainTexture = tatoo;
            tatooMaterial.mainTextureOffset = tatooOffset;

            newMaterials[newMaterials.Length - 1] = tatooMaterial;
	        // Renderer.materials hands back an array copy, so the new array must be assigned back
	        // for the tattoo to appear.
	        render.materials = newMaterials;
	    }
	}

    private PlayerModelDetails SetupCharacterModel(GameObject characterPrefab)
    {
        // The model is parented with zero local position and rotation, so it sits exactly on the
        // player's origin.
        GameObject characterObject = Instantiate(characterPrefab);
        characterObject.transform.SetParent(transform);
        characterObject.transform.localPosition = Vector3.zero;
        characterObject.transform.localEulerAngles = Vector3.zero;

        PlayerModelDetails modelDetails = characterObject.GetComponent<PlayerModelDetails>();

        CapsuleCollider capcol = GetComponent<CapsuleCollider>();

        // The capsule collider is sized from the model's details so collisions match the chosen
        // character.
        capcol.center = modelDetails.colliderCenter;
        capcol.radius = modelDetails.colliderRadius;
        capcol.height = modelDetails.colliderHeight;
        capcol.direction = modelDetails.colliderAxis;

        return modelDetails;
    }

    public void SetupPlayer(GameObject characterPrefab, Texture2D tatoo, Material tatooMat, Vector2 tatooOffset, int damageValue, int health, bool showWeapon)
    {
        InitializeCharacter(characterPrefab, tatoo, tatooMat, tatooOffset);

        PlayerLocalController controller = gameObject.AddComponent<PlayerLocalController>();
        controller.RegisterControllerEvents();

        PlayerController playerController = GetComponent<PlayerController>();

        // These relays read playerController when they fire, so handlers attached to
        // PlayerController after this point still receive the events.
        controller.OnShowDrinkButton = (show) =>
        {
            if (playerController.OnShowDrinkButton != null) playerController.OnShowDrinkButton(show);
        };

        controller.OnShowEatButton = (show) =>
        {
            if (playerController.OnShowEatButton != null) playerController.OnShowEatButton(show);
        };

        controller.OnUpdateHealth = (damage) =>
        {
            if (playerController.OnUpdateHealth != null) playerController.OnUpdateHealth(damage);
        };

        playerController.Init(damageValue, health, showWeapon);

        // Movement is initialised only through the camera's completion callback, not immediately.
        Camera.main.GetComponent<CameraLocalController>().Init(transform, lookAtTarget, 1f, () => playerController.InitMovement());

        // Moving the home transform to the player's parent keeps it from following the player
        // around.
        homeTransform.SetParent(transform.parent);
        GameController.SharedController().gameUI.AssignPlayer(playerController, string.Empty);
    }

    public void EditCharacter(GameObject characterPrefab)
    {
        // PlayerActions is disabled while its animator events are removed and the model is
        // swapped, then re-enabled after InitModelItems receives the new model.
        GetComponent<PlayerActions>().enabled = false;

        GetComponent<PlayerActions>().RemoveAnimatorGenericEvents();

        // Unity's Destroy takes effect at the end of the frame, so the new model's details are
        // passed on directly rather than searched for among the children.
        Destroy(GetComponentInChildren<PlayerModelDetails>().gameObject);
        
        PlayerModelDetails modelDetails = SetupCharacterModel(characterPrefab);

        GameController.SharedController().gameUI.highFlyButton.gameObject.SetActive(modelDetails.canHighFly);

        GetComponent<PlayerActions>().InitModelItems(modelDetails);

        GetComponent<PlayerActions>().enabled = true;

        GetComponent<PlayerSoundPlayer>().CheckRideSound(modelDetails.animalRideClip, GetComponent<PlayerActionDetails>().rideSoundInterval);
    }

}
