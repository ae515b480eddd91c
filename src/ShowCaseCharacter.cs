/*
 * Displays a preview character whose animator runs only while the object is enabled. A tattoo is
 * layered on by adding one extra material to the skinned mesh. The first ApplyTatoo copies the
 * given material, offsets its texture by tatooOffset and appends the copy; later calls only swap
 * that copy's texture.
 */
using UnityEngine;

public class ShowCaseCharacter : MonoBehaviour
{
    public Sprite showcaseSprite;
    public Vector2 tatooOffset;
    public int unlockPrice = 2000;
    private bool hasMaterialBeenAssigned;
    private Material myTatooMat;

    void Awake()
    {
        //disable animator before start

        if (GetComponent<Animator>())
        {
            var animator = GetComponent<Animator>();
            animator.enabled = false;
            // Unscaled time lets the idle animation play even when the time scale is zero.
            animator.updateMode = AnimatorUpdateMode.UnscaledTime;
            animator.cullingMode = AnimatorCullingMode.CullCompletely;
        }
    }

    void OnEnable()
    {
        //enable animator for animation
        if (GetComponent<Animator>())
        {
            var animator = GetComponent<Animator>();
            animator.enabled = true;
            animator.SetTrigger("Idle");
        }
    }

    void OnDisable()
    {
        if (GetComponent<Animator>())
        {
            var animator = GetComponent<Animator>();
            animator.enabled = false;
        }
    }

    void AssignMaterial(Material material)
    {
        if (!hasMaterialBeenAssigned)
        {
            hasMaterialBeenAssigned = true;
            var skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
            // The new array has one extra slot. With more materials than submeshes, Unity draws
            // the last submesh again using the extra material, which overlays the tattoo.
            var materials = skinnedMeshRenderer.materials;
            var newMaterialArray = new Material[materials.Length + 1];

            for (int i = 0; i < materials.Length; i++)
            {
                newMaterialArray[i] = materials[i];
            }

            // Each character gets its own copy, so its offset and texture do not alter the shared
            // material passed in.
            myTatooMat = Instantiate(material);
            myTatooMat.mainTextureOffset = tatooOffset;
            newMaterialArray[newMaterialArray.Length - 1] = myTatooMat;
            skinnedMeshRenderer.materials = newMaterialArray;
        }
    }

    public void ApplyTatoo(Material tatooMat, Texture2D tatooTexture)
    {
        AssignMaterial(tatooMat);
        myTatooMat.mainTexture = tatooTexture;
    }
}
