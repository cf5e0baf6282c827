// Stand-in for bl_HUDText (floating HUD text asset): a plain component; the code only finds it.
public class bl_HUDText : UnityEngine.MonoBehaviour
{
}
