using System;

using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif // UNITY_EDITOR

#region namespace0

#region namespace1

#region namespace2

namespace DigitalOpus.MB.Core
{
	/// <summary>
	/// Options for how to deal with the Lightmap UV channel (UV2).
	/// </summary>
	public enum MB2_LightmapOptions
	{preserve_current_lightmapping, ignore_UV2, copy_UV2_unchanged, generate_new_UV2_layout, copy_UV2_unchanged_to_separate_rects}

	public enum MB2_LogLevel
	{ none = 0, error = 1, warn = 2, info = 3, debug = 4, trace = 5 }

	public enum MB2_OutputOptions
	{ bakeIntoSceneObject , bakeMeshAssetsInPlace, bakeIntoPrefab  }

	public enum MB2_PackingAlgorithmEnum
	{
		UnitysPackTextures,
		MeshBakerTexturePacker,
		MeshBakerTexturePacker_Fast,
		MeshBakerTexturePacker_Horizontal,
		MeshBakerTexturePacker_Vertical
	}

	public enum MB2_ValidationLevel
	{ none = 0, quick = 1, robust = 2 }

	public interface MBVersionInterface
	{
		//file version
		String version();
		int GetMajorVersion();
		int GetMinorVersion();


		//Game Object
		bool GetActive(GameObject go);
		void SetActive(GameObject go, bool isActive);
		void SetActiveRecursively(GameObject go, bool isActive);

		UnityEngine.Object[] FindSceneObjectsOfType(Type t);

		bool IsRunningAndMeshNotReadWriteable(Mesh m);


		//Mesh stuff ========................
		Vector2[] GetMeshUV3orUV4(Mesh m, bool get3, MB2_LogLevel LOG_LEVEL);

		void MeshClear(Mesh m, bool t);

		void MeshAssignUV3(Mesh m, Vector2[] uv3s);

		void MeshAssignUV4(Mesh m, Vector2[] uv4s);


		//MeshRenderer stuff ========................
		Vector4 GetLightmapTilingOffset(Renderer r);

		Transform[] GetBones(Renderer r);


		//Mesh stuff ==========================
		void OptimizeMesh(Mesh m);

		int GetBlendShapeFrameCount(Mesh m, int shapeIndex);

		float GetBlendShapeFrameWeight(Mesh m, int shapeIndex, int frameIndex);

		void GetBlendShapeFrameVertices(Mesh m, int shapeIndex, int frameIndex, Vector3[] vs, Vector3[] ns, Vector3[] ts);

		void ClearBlendShapes(Mesh m);

		void AddBlendShapeFrame(Mesh m, string nm, float wt, Vector3[] vs, Vector3[] ns, Vector3[] ts);

		int MaxMeshVertexCount();

		//restores mesh to uninitialized state without clearing memory for the arrays
		void SetMeshIndexFormatAndClearMesh(Mesh m, int numVerts, bool vertices, bool justClearTriangles);
	}

	interface MB_ITextureCombinerPacker
	{
		System.Collections.IEnumerator ConvertTexturesToReadableFormats(ProgressUpdateDelegate progressInfo,
										  MB3_TextureCombiner.CombineTexturesIntoAtlasesCoroutineResult result,
										  MB3_TextureCombinerPipeline.TexturePipelineData data,
										  MB3_TextureCombiner combiner,
										  MB2_EditorMethodsInterface textureEditorMethods,
										  MB2_LogLevel LOG_LEVEL);

		AtlasPackingResult[] CalculateAtlasRectangles(MB3_TextureCombinerPipeline.TexturePipelineData data, bool doMultiAtlas, MB2_LogLevel LOG_LEVEL);

		System.Collections.IEnumerator CreateAtlases(ProgressUpdateDelegate progressInfo,
			MB3_TextureCombinerPipeline.TexturePipelineData data,
			MB3_TextureCombiner combiner,
			AtlasPackingResult packedAtlasRects,
			Texture2D[] atlases,
			MB2_EditorMethodsInterface textureEditorMethods,
			MB2_LogLevel LOG_LEVEL);
	}

	/// <summary>
	/// When combining renderers can combine MeshFilter+MeshRenderer or SkinnedMeshRenderers
	/// </summary>
	public enum MB_RenderType
	{
		meshRenderer, skinnedMeshRenderer
	}

	public enum MB_TextureTilingTreatment
	{
		none, considerUVs, edgeToEdgeX, edgeToEdgeY, edgeToEdgeXY, unknown
	}

	public enum MB_ObjsToCombineTypes
	{
		prefabOnly, sceneObjOnly, dontCare
	}

	public enum MB_OutputOptions
	{ bakeIntoPrefab, bakeMeshsInPlace, bakeTextureAtlasesOnly, bakeIntoSceneObject }



	public delegate bool ProgressUpdateCancelableDelegate(string msg, float progress);
	public delegate void ProgressUpdateDelegate(string msg, float progress);

	public interface TextureBlender
	{
		bool DoesShaderNameMatch(string shaderName);
		void OnBeforeTintTexture(Material sourceMat, string shaderTexturePropertyName);
		Color OnBlendTexturePixel(string shaderPropertyName, Color pixelColor);
		//this is called early to check if the textures can be combined
		bool NonTexturePropertiesAreEqual(Material a, Material b);
		void SetNonTexturePropertyValuesOnResultMaterial(Material resultMaterial);
		Color GetColorIfNoTexture(Material m, ShaderTextureProperty texPropertyName);
	}
}
#endregion
#endregion

namespace DigitalRubyShared
{
	#region Fingers

	public enum FingersDPadItem
	{
		Up,
		Right,
		Down,
		Left,
		Center
	}

	#endregion

	public enum GestureRecognizerState
    {
        /// <summary>The gesture recognizer is ready to process touch events.</summary>
        Possible = 1 << 0,

        /// <summary>The touches have begun.</summary>
        Began = 1 << 1,

        /// <summary>The touches are executing.</summary>
        Executing = 1 << 2,

        /// <summary>The touches are done.</summary>
        Ended = 1 << 3,

        /// <summary>The gesture recognizer is no longer receiving primary touches, but is not yet in the ended state.</summary>
        EndPending = 1 << 4,

        /// <summary>The touches will never map to the gesture.</summary>
        Failed = 1 << 5
    }

	/// <summary>
	/// A component with public script components
	/// </summary>
	[System.Serializable]
	public struct ImageGestureRecognizerComponentScriptImageEntry
	{
		/// <summary>
		/// Key
		/// </summary>
		[Tooltip("Key")]
		public string Key;

		/// <summary>
		/// Images. Comma separated list of hex format ulong for each row, separated by newlines.
		/// </summary>
		[TextArea(1, 8)]
		[Tooltip("Comma separated list of hex format ulong for each row, separated by newlines.")]
		public string Images;

		/// <summary>
		/// Score padding
		/// </summary>
		[Tooltip("Score padding, makes it easier to match")]
		[Range(0.0f, 0.5f)]
		public float ScorePadding;

	}

	#region All gesture Examples

    /// <summary>
    /// Gesture recognizer state updated handler
    /// </summary>
	public delegate void GestureRecognizerUpdated(GestureRecognizer gesture, System.Collections.Generic.ICollection<GestureTouch> touches);

    /// <summary>
    /// Gesture recognizer state updated handler
    /// </summary>
    public delegate void GestureRecognizerStateUpdatedDelegate(GestureRecognizer gesture);

	/// <summary>
	/// Swipe direction
	/// </summary>
    public enum SwipeGestureRecognizerDirection
    {
        /// <summary>
        /// Left
        /// </summary>
        Left,

        /// <summary>
        /// Right
        /// </summary>
        Right,

        /// <summary>
        /// Down
        /// </summary>
        Down,

        /// <summary>
        /// Up
        /// </summary>
        Up,

        /// <summary>
        /// Any
        /// </summary>
        Any
    }

	/// <summary>
	/// Swipe end mode
	/// </summary>
    public enum SwipeGestureRecognizerEndMode
    {
        /// <summary>
        /// End immediately once threshold is reached
        /// </summary>
        EndImmediately,

        /// <summary>
        /// End continuously while gesture is running and not timed out
        /// </summary>
        EndContinusously,

        /// <summary>
        /// End when the touch ends
        /// </summary>
        EndWhenTouchEnds
    }

	#endregion

}
#region namespace2.1
namespace UnityEngine.UI.Extensions
{
	#region ColorPicker
	namespace ColorPicker
	{

		/// <summary>
		/// HSV+A colour properties. 
		/// </summary>
		public enum ColorValues
		{
			R,
			G,
			B,
			A,
			Hue,
			Saturation,
			Value
		}
	}
	#endregion
	public enum AutoCompleteSearchType
	{
		/// <summary>
		/// Use Array.Sort for the search - default
		/// </summary>
		ArraySort,

		/// <summary>
		/// Use LINQ to search for matches - sometimes more accurate search
		/// </summary>
		Linq
	}

	/// <summary>
	/// Gradient direction
	/// </summary>
    public enum GradientDir
    {
        Vertical, Horizontal, DiagonalLeftToRight, DiagonalRightToLeft
    }

	/// <summary>
	/// Gradient modes
	/// </summary>
    public enum GradientMode
    {
        Global, Local
    }
    #region IBoxSelectable
    public interface IBoxSelectable
    {
        bool selected { get; set; }
        bool preSelected { get; set; }

        Transform transform { get; }
    }
    #endregion
    internal interface IScrollSnap
    {
        void ChangePage(int page);
        void SetLerp(bool value);
        int CurrentPage();
        void StartScreenChange();
    }

    public enum NavigationMode
    {
        Auto,
        Manual
    }

    public enum ResolutionMode
    {
        None,
        PerSegment,
        PerLine
    }
    
}
#endregion
#region namespace2.2
namespace UnityEngine.UI.Extensions.Tweens
{
	internal interface ITweenValue
	{
		void TweenValue(float floatPercentage); // such as Lerp(startValue, endValue, floatPercentage)
		bool ignoreTimeScale { get; } // The tween should ignore timescale (prefer animationCurve over curveType for timeing)
		float duration { get; } // The time the tween takes to complete
		bool ValidTarget(); // Method to confirm target is not null, for example if a image was passed in but it then destroyed before the tweening finishes
		void Finished(); // Callback when a tween has finished to provide setting final value, such as for floats with lowp floatPercentage may never reach 100%
	}
}
#endregion
#endregion

#region namespace3

namespace ObleDor.Audio
{
    public enum AudioType
    {
        Master,
        Music,
        Sfx,
        Ambient,
        Voice
    }
}
#endregion

namespace ObleDor.Math
{
	/// <summary>
	/// Easing Types
	/// Valid values for the Tween function.
	/// </summary>
	public enum EaseType
	{
		/// <summary>
		/// no easing, no acceleration
		/// </summary>
		Linear,
		/// <summary>
		/// Slight sting
		/// </summary>
		Spring,
		/// <summary>
		/// Accelerating from zero velocity
		/// </summary>
		QuadIn,
		/// <summary>
		/// Decelerating to zero velocity
		/// </summary>
		QuadOut,
		/// <summary>
		/// Acceleration until halfway, then deceleration
		/// </summary>
		QuadInOut,
		/// <summary>
		/// Accelerating from zero velocity 
		/// </summary>
		CubicIn,
		/// <summary>
		/// Decelerating to zero velocity 
		/// </summary>
		CubicOut,
		/// <summary>
		/// Acceleration until halfway, then deceleration 
		/// </summary>
		CubicInOut,
		/// <summary>
		/// Accelerating from zero velocity 
		/// </summary>
		QuartIn,
		/// <summary>
		/// Decelerating to zero velocity 
		/// </summary>
		QuartOut,
		/// <summary>
		/// Acceleration until halfway, then deceleration 
		/// </summary>
		QuartInOut,
		/// <summary>
		/// Accelerating from zero velocity 
		/// </summary>
		QuintIn,
		/// <summary>
		/// Decelerating to zero velocity
		/// </summary>
		QuintOut,
		/// <summary>
		/// Acceleration until halfway, then deceleration 
		/// </summary>
		QuintInOut,
		/// <summary>
		/// Accelerate exponentially until finish
		/// </summary>
		ExpoIn,
		/// <summary>
		/// Initial exponential acceleration slowing to stop
		/// </summary>
		ExpoOut,
		/// <summary>
		/// Exponential acceleration until halfway, then deceleration 
		/// </summary>
		ExpoInOut,
		/// <summary>
		/// sine wave
		/// </summary>
		SinIn,
		/// <summary>
		/// sine wave
		/// </summary>
		SinOut,
		/// <summary>
		/// sine wave
		/// </summary>
		SinInOut,
		/// <summary>
		/// negative sine wave
		/// </summary>
		CircIn,
		/// <summary>
		/// negative sine wave
		/// </summary>
		CircOut,
		/// <summary>
		/// negative sine wave
		/// </summary>
		CircInOut,
		/// <summary>
		/// Cubic range of +/-0.03 around the target value 
		/// </summary>
		ElasticIn,
		/// <summary>
		/// Cubic range of +/-0.03 around the target value 
		/// </summary>
		ElasticOut,
		/// <summary>
		/// Cubic range of +/-0.03 around the target value 
		/// </summary>
		ElasticInOut,
		/// <summary>
		/// Slight deceleration at first, then a bounce 
		/// </summary>
		BounceIn,
		/// <summary>
		/// Slight deceleration at first, then a bounce
		/// </summary>
		BounceOut,
		/// <summary>
		/// Slight deceleration at first, then a bounce
		/// </summary>
		BounceInOut,
		/// <summary>
		/// Slight backward motion away from target before accelerating 
		/// </summary>
		BackIn,
		/// <summary>
		/// Slight overshoot before finish
		/// </summary>
		BackOut,
		/// <summary>
		/// Slight backward motion away from target before accelerating, Slight overshoot before finish
		/// </summary>
		BackInOut
	}
}
