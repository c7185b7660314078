/*
 * Keeps a BoxCollider matched to this UI element's rect every frame so raycasts hit exactly the
 * visible area. Awake reuses an existing collider or adds one. Update enables the collider only
 * while the element's pivot lies inside the optional mask rect.
 */
using UnityEngine;
using UnityEngine.UI;

public class colliderResizeToRect : MonoBehaviour {
    public RectTransform mask;

    RectTransform rectTransform;
    BoxCollider boxCollider;
    bool hasScroll;
    
    void Awake() {
        rectTransform = GetComponent<RectTransform>();
        boxCollider = GetComponent<BoxCollider>();
        if (boxCollider == null)
            boxCollider = gameObject.AddComponent<BoxCollider>();
        hasScroll = GetComponent<ScrollRect>() != null;
    }

    void Update() {
        if (mask != null) {
            // The object's world position is converted into the mask's local space and tested
            // against the mask rect.
            boxCollider.enabled = mask.rect.Contains(mask.InverseTransformPoint(transform.position));
        }

        // Width and height follow the rect; the collider's depth is kept.
        boxCollider.size = new Vector3 (rectTransform.rect.width, rectTransform.rect.height, boxCollider.size.z);
        // With a ScrollRect, the center's z is taken from the collider's depth instead of the
        // previous center z.
        if (hasScroll)
            boxCollider.center = new Vector3 (rectTransform.rect.center.x, rectTransform.rect.center.y, boxCollider.size.z);
        else
            boxCollider.center = new Vector3 (rectTransform.rect.center.x, rectTransform.rect.center.y, boxCollider.center.z);
    }
}
