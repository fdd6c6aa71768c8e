// Stand-in for the 2DxFX sprite effects the code uses (the asset is not available here; the game's
// own copies of _2dxFX_AL_Outline and _2dxFX_AL_BlackHole are in src/). While enabled, an effect puts a
// material with its shader on the object's renderer and passes its settings to it each frame; when
// disabled it gives the renderer back its material. Nothing is drawn.
using UnityEngine;

public static class _2DxFX
{
	public static bool ActiveShadow = true;
}

// The shared part of the stand-in effects (not a 2DxFX type).
public abstract class _2dxFX_Effect : MonoBehaviour
{
	[Range(0f, 1f)] public float _Alpha = 1f;
	Renderer target;
	Material material;
	Material previous;

	protected abstract string shaderName { get; }
	protected virtual void Pass(Material m) { }

	void OnEnable()
	{
		target = GetComponent<Renderer>();
		if (target == null) return;
		previous = target.sharedMaterial;
		material = new Material(Shader.Find(shaderName));
		target.sharedMaterial = material;
		Update();
	}

	void OnDisable()
	{
		if (target != null && target.sharedMaterial == material) target.sharedMaterial = previous;
	}

	void Update()
	{
		if (material == null) return;
		// As in 2DxFX, the shader takes transparency: _Alpha 1 (opaque) sends 0.
		material.SetFloat("_Alpha", 1f - _Alpha);
		Pass(material);
	}
}

public class _2dxFX_Blood : _2dxFX_Effect
{
	[Range(0f, 1f)] public float TurnToBlood;
	[Range(0f, 1f)] public float Blood;
	protected override string shaderName { get { return "2DxFX/Standard/Blood"; } }
	protected override void Pass(Material m)
	{
		m.SetFloat("_TurnToBlood", TurnToBlood);
		m.SetFloat("_Blood", Blood);
	}
}

public class _2dxFX_AL_Fire : _2dxFX_Effect { protected override string shaderName { get { return "2DxFX/AL/Fire"; } } }
public class _2dxFX_AL_Frozen : _2dxFX_Effect { protected override string shaderName { get { return "2DxFX/AL/Frozen"; } } }
public class _2dxFX_AL_GoldFX : _2dxFX_Effect { protected override string shaderName { get { return "2DxFX/AL/GoldFX"; } } }
public class _2dxFX_AL_Hologram3 : _2dxFX_Effect { protected override string shaderName { get { return "2DxFX/AL/Hologram3"; } } }
public class _2dxFX_AL_JellyAutoMove : _2dxFX_Effect { protected override string shaderName { get { return "2DxFX/AL/JellyAutoMove"; } } }
public class _2dxFX_AL_Lightning : _2dxFX_Effect { protected override string shaderName { get { return "2DxFX/AL/Lightning"; } } }
public class _2dxFX_AL_PlasmaRainbow : _2dxFX_Effect { protected override string shaderName { get { return "2DxFX/AL/PlasmaRainbow"; } } }
public class _2dxFX_AL_PlasmaShield : _2dxFX_Effect { protected override string shaderName { get { return "2DxFX/AL/PlasmaShield"; } } }
