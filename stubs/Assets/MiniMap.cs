// Replacement for the bl_ mini map asset: the map follows its target, and each map item makes an
// icon from its prefab under the map, which is destroyed with the item.
using UnityEngine;
using UnityEngine.UI;

public enum ItemEffect { None, Pulsing, Fade }

public class bl_MiniMap : MonoBehaviour
{
    public GameObject m_Target;
    public Vector3 center;

    void LateUpdate() { if (m_Target != null) center = m_Target.transform.position; }
}

public class bl_MiniMapItem : MonoBehaviour
{
    public GameObject GraphicPrefab;
    public Sprite Icon;
    public float Size = 20f;
    public string InfoItem = "";
    public bool OffScreen = true, isInteractable = true;
    public float BorderOffScreen = 0.01f, OffScreenSize = 10f;
    public ItemEffect m_Effect = ItemEffect.None;
    public Transform Target;
    public Vector3 OffSet;
    bl_IconItem icon;
    bool isDestroyed;

    void Start() { if (Target == null) Target = transform; }

    // The icon is made once a mini map is on screen.
    void Update()
    {
        bl_MiniMap map = icon == null ? FindObjectOfType<bl_MiniMap>() : null;
        if (GraphicPrefab == null || map == null || isDestroyed) return;
        GameObject obj = Instantiate(GraphicPrefab);
        obj.transform.SetParent(map.transform);
        icon = obj.GetComponent<bl_IconItem>();
        Image image = obj.GetComponent<Image>();
        if (image != null) image.sprite = Icon;
        if (icon != null && icon.InfoText != null) icon.InfoText.text = InfoItem;
    }

    public void DestroyItem(bool inmediate)
    {
        if (icon != null) icon.DestroyIcon(inmediate);
        icon = null;
        isDestroyed = true;
    }

    void OnDestroy() { DestroyItem(true); }
}

public class bl_IconItem : MonoBehaviour
{
    public Text InfoText;
    public void DestroyIcon(bool inmediate) { Destroy(gameObject); }
}
