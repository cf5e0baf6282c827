/*
 * Draws a minion's HP bar and lifetime counter on a UI canvas, placed over a world point.
 * SetCanvasInfo must run before SetPosition, because the offset and reference resolution stay zero
 * until then.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinionInfoIndicator : MonoBehaviour
{
    [SerializeField]
    private RectTransform rectTransform;

    [SerializeField]
    private Image hpBar;

    [SerializeField]
    private Text lifetimeText;

    private float yOffset;
    private Vector2 refResolution;

    private void Update()
    {
        // Hides the indicator on the first frame after the game ends.
        if (PlayerStat.instance.gameEnded && gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
        }
    }

    public void SetCanvasInfo(RectTransform canvas, Vector2 _refResolution, float _yOffset)
    {
        refResolution = _refResolution;
        yOffset = _yOffset;
        rectTransform.SetParent(canvas);
        // Reparenting keeps world scale by default, so local scale is reset to match the canvas.
        rectTransform.localScale = Vector3.one;
    }

    public void SetPosition(Vector3 _position)
    {
        Vector2 posInCanvasPos = UsefulFunction.WorldPosToCanvasPos(_position, refResolution);
        posInCanvasPos.y += yOffset;
        rectTransform.anchoredPosition = posInCanvasPos;
    }

    public void SetHpBarFill(float _fill)
    {
        hpBar.fillAmount = _fill;
    }

    public void SetLifeTime(int _lifeTime)
    {
        // Pads to two digits: 5 shows as "05", 123 stays "123"; white undoes SetRedColor.
        lifetimeText.text = _lifeTime.ToString("00");
        lifetimeText.color = Color.white;
    }

    public void SetRedColor()
    {
        lifetimeText.color = Color.red;
    }
}
