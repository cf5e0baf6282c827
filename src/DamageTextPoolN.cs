/*
 * Converts a world position to a UI anchored position and shows text there through a reusable
 * DamageTextN. Each spawn scans for an inactive instance and reuses the first one found. Only when
 * all are active does it instantiate a new one under this object and add it to the list, so the
 * list only grows. Awake picks a reference resolution from the camera aspect. Both SpawnDamageText
 * overloads share the same mapping and differ only in whether a font size is passed on.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Goal of this class is to pool damage texts rather than instantiating them everytime
/// </summary>
public class DamageTextPoolN : MonoBehaviour
{
    /// <summary>
    /// Only the first pool assigns itself; later ones stay alive but are not reachable through
    /// instance.
    /// </summary>
    public static DamageTextPoolN instance { get; private set; }

    [SerializeField]
    private GameObject damageTextPrefab = default;
    [SerializeField]
    private int poolAmount = default;
    [SerializeField]
    private Vector2 referenceResolution = default;

    [SerializeField]
    private float yOffset = default;

    private List<DamageTextN> damageTexts = new List<DamageTextN>();

    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }

        // These are exact float comparisons, so only aspects equal to 0.625, 0.5625 or 0.75, such
        // as 1200 by 1920, change the value. Any other aspect keeps the serialized
        // referenceResolution.
        if (Camera.main.aspect == 0.625f)
        {
            referenceResolution = new Vector2(1200f, 1920f);
        }
        else if (Camera.main.aspect == 0.5625f)
        {
            referenceResolution = new Vector2(1080f, 1920f);
        }
        else if (Camera.main.aspect == 0.75f)
        {
            referenceResolution = new Vector2(1440f, 1920f);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void SpawnDamageText(Vector3 _worldPosition , Color _textColor, string _text)
    {
        // Viewport coordinates run from 0 to 1 starting at the bottom-left. The next line scales
        // them to the reference resolution and moves the origin to the centre. Example: at 1080 by
        // 1920, viewport (0.5, 0.75) gives (0, 480), plus yOffset on y.
        Vector2 uiWorldPos = Camera.main.WorldToViewportPoint(_worldPosition);

        Vector2 UIPosition = new Vector2(uiWorldPos.x * referenceResolution.x - referenceResolution.x * 0.5f , 
            uiWorldPos.y * referenceResolution.y - referenceResolution.y * 0.5f + yOffset);

        for(int i = 0; i < damageTexts.Count; i++)
        {
            if (!damageTexts[i].gameObject.activeInHierarchy)
            {
                damageTexts[i].transform.SetAsLastSibling(); //too layer index
                // Properties are set before SetActive(true) so that DamageTextN.OnEnable starts
                // its timer on text that is already placed.
                damageTexts[i].SetProperties(UIPosition, _textColor, _text);
                damageTexts[i].gameObject.SetActive(true);
                return;
            }
        }

        GameObject newDamageText = Instantiate(damageTextPrefab);
        // Parenting under the pool puts the new text in the same UI hierarchy as the reused ones.
        newDamageText.transform.SetParent(transform);
        newDamageText.transform.localScale = Vector3.one; //minimized prefab, sets to base scale
        DamageTextN damageText = newDamageText.GetComponent<DamageTextN>();
        // Added to the list so later spawns can reuse it once it disables itself.
        damageTexts.Add(damageText);
        damageText.SetProperties(UIPosition, _textColor, _text);
        newDamageText.SetActive(true);
    }

    public void SpawnDamageText(Vector3 _worldPosition, Color _textColor , int _textSize, string _text)
    {
        Vector2 uiWorldPos = Camera.main.WorldToViewportPoint(_worldPosition);

        Vector2 UIPosition = new Vector2(uiWorldPos.x * referenceResolution.x - referenceResolution.x * 0.5f,
            uiWorldPos.y * referenceResolution.y - referenceResolution.y * 0.5f + yOffset);

        for (int i = 0; i < damageTexts.Count; i++)
        {
            if (!damageTexts[i].gameObject.activeInHierarchy)
            {
                damageTexts[i].transform.SetAsLastSibling(); //too layer index
                damageTexts[i].SetProperties(UIPosition, _textColor, _textSize, _text);
                damageTexts[i].gameObject.SetActive(true);
                return;
            }
        }

        GameObject newDamageText = Instantiate(damageTextPrefab);
        newDamageText.transform.SetParent(transform);
        newDamageText.transform.localScale = Vector3.one; //minimized prefab, sets to base scale
        DamageTextN damageText = newDamageText.GetComponent<DamageTextN>();
        damageTexts.Add(damageText);
        damageText.SetProperties(UIPosition, _textColor, _textSize, _text);
        newDamageText.SetActive(true);
    }
}
