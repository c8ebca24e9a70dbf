/*
 * Blurs the camera image as a post effect. Each frame is copied into a downsampled pair of
 * temporary textures and bounced between them through passes 0 and 1 of a shared blur material. It
 * is then copied to the destination, and the temporaries are released.
 */
using UnityEngine;

public class BlurImageEffect : MonoBehaviour {

    private static Shader shader;
    private Material mat;

    [Range(0.0f, 10.0f)]
    [SerializeField]
    private float distance = 0.015f;
    [Range(1, 4)]
    [SerializeField]
    private int iterations = 2;
    [Range(0, 2)]
    [SerializeField]
    private int downsample = 1;


    private void Create()
    {
        if (null == mat)
        {
            mat = new Material(shader);
            mat.hideFlags = HideFlags.DontSave;
        }
    }

    private void Awake()
    {
        if (null == shader)
        {
            shader = Shader.Find("Hidden/Image Effects/Blur");
        }
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Create();

        // With no material, the frame passes through unchanged.
        if (null == mat)
        {
            Graphics.Blit(source, destination);
            return;
        }

        mat.SetFloat(_Distance, distance);

        // Each shift halves the size, so downsample 1 turns 1920x1080 into 960x540.
        int w = source.width >> downsample;
        int h = source.height >> downsample;

        RenderTexture rtA = RenderTexture.GetTemporary(w, h, 0, source.format);
        RenderTexture rtB = RenderTexture.GetTemporary(w, h, 0, source.format);
        rtA.filterMode = FilterMode.Bilinear;
        rtB.filterMode = FilterMode.Bilinear;

        Graphics.Blit(source, rtA, mat, 0);
        Graphics.Blit(rtA, rtB, mat, 1);

        // The first round already ran above, so iterations 2 adds one more pass 0 then pass 1
        // round.
        for (int i = 1; i < iterations; i++)
        {
            rtA.DiscardContents();
            Graphics.Blit(rtB, rtA, mat, 0);

            rtB.DiscardContents();
            Graphics.Blit(rtA, rtB, mat, 1);
        }

        Graphics.Blit(rtB, destination);

        RenderTexture.ReleaseTemporary(rtA);
        RenderTexture.ReleaseTemporary(rtB);
    }

    private static int _Distance = Shader.PropertyToID("_Distance");
}
