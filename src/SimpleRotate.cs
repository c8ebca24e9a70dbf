using UnityEngine;

public class SimpleRotate : MonoBehaviour
{
  [SerializeField] Vector3 rotation;
  [SerializeField] Space space;

  Transform cachedTransform;

  [SerializeField] bool ignoreTimescale = true;

  //Called on initialization
  void Awake()
  {
    //Cache This Transform
    cachedTransform = transform;
  }

  //Called Once per Frame
  void Update()
  {
    //Rotate by rotation each second
    cachedTransform.Rotate(rotation * (ignoreTimescale ? Time.unscaledDeltaTime : Time.deltaTime), space);
  }
}
