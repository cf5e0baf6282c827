/*
 * Shows floating text through a UI pool that Start looks up by name. World positions are converted
 * into anchored coordinates of a canvas of the serialized reference resolution, centred on its
 * middle. Each overload spawns a TextPoolObject from the pool, with a sound where asked, and sets
 * its string and colour. Other scripts call it through the singleton set in Awake.
 */
using UnityEngine;

public class UIElementSpawner : MonoBehaviour 
{
	[SerializeField]
	private Vector2 referenceResolution;

	[SerializeField]
	private string txtPoolName;

	private UIPool txtPool;

	public static UIElementSpawner singleton;

	private void Awake()
	{
		singleton = this;
	}

	private void Start () 
	{
		txtPool = UIPoolManager.singleton.GetPool(txtPoolName);
	}

	public void SpawnText(Vector3 _position, string _value, Color _color)
	{
		Vector2 _vec 	= Camera.main.WorldToViewportPoint(_position);
		// Viewport 0..1 is scaled to the reference resolution and shifted by half of it: at
		// 1920x1080, viewport (0.75, 0.5) gives (480, 0) plus the pool's yPosOffset. Calls made
		// before Start has fetched the pool fail.
		Vector2 _pos 	= new Vector2( _vec.x * referenceResolution.x - (referenceResolution.x*0.5f), _vec.y * referenceResolution.y - (referenceResolution.y*0.5f) + txtPool.yPosOffset );
		// The cast gives null if the pool returns some other object type.
		TextPoolObject _obj = txtPool.SpawnUIObjectAndReturn(_pos) as TextPoolObject;
		_obj.SetValue(_value,_color);
	}

	/// <summary>
	/// The position is taken as canvas coordinates already, so neither the camera conversion nor
	/// yPosOffset applies.
	/// </summary>
	public void SpawnText(Vector2 _position, string _value, Color _color)
	{
		TextPoolObject _obj = txtPool.SpawnUIObjectAndReturn(_position) as TextPoolObject;
		_obj.SetValue(_value,_color);
	}


	public void SpawnTextWithSound(Vector3 _position, string _value, Color _color, AudioClip _sound)
	{
		Vector2 _vec 	= Camera.main.WorldToViewportPoint(_position);
		Vector2 _pos 	= new Vector2( _vec.x * referenceResolution.x - (referenceResolution.x*0.5f), _vec.y * referenceResolution.y - (referenceResolution.y*0.5f) + txtPool.yPosOffset );
		TextPoolObject _obj = txtPool.SpawnUIObjectWithSoundAndReturn(_pos, _sound) as TextPoolObject;
		_obj.SetValue(_value,_color);
	}

    public void SpawnText(Vector3 _position, float yOffset ,string _value, Color _color)
    {
        Vector2 _vec = Camera.main.WorldToViewportPoint(_position);
        Vector2 _pos = new Vector2(_vec.x * referenceResolution.x - (referenceResolution.x * 0.5f), _vec.y * referenceResolution.y - (referenceResolution.y * 0.5f) + txtPool.yPosOffset);
        // The caller's offset adds to the pool's offset.
        _pos.y += yOffset;
        TextPoolObject _obj = txtPool.SpawnUIObjectAndReturn(_pos) as TextPoolObject;
        _obj.SetValue(_value, _color);
    }

    public void SpawnTextWithSound(Vector3 _position, float yOffset,string _value, Color _color, AudioClip _sound)
    {
        Vector2 _vec = Camera.main.WorldToViewportPoint(_position);
        Vector2 _pos = new Vector2(_vec.x * referenceResolution.x - (referenceResolution.x * 0.5f), _vec.y * referenceResolution.y - (referenceResolution.y * 0.5f) + txtPool.yPosOffset);
        _pos.y += yOffset;
        TextPoolObject _obj = txtPool.SpawnUIObjectWithSoundAndReturn(_pos, _sound) as TextPoolObject;
        _obj.SetValue(_value, _color);
    }
}
