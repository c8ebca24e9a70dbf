// Stand-in for Mesh Baker: only the type names that src/DigitalOpus/MB/Core/_Enum_Unity.cs refers to.
namespace DigitalOpus.MB.Core
{
    public class MB3_TextureCombiner
    {
        public class CombineTexturesIntoAtlasesCoroutineResult
        {
        }
    }

    public class MB3_TextureCombinerPipeline
    {
        public class TexturePipelineData
        {
        }
    }

    public interface MB2_EditorMethodsInterface
    {
    }

    public class AtlasPackingResult
    {
    }

    public class ShaderTextureProperty
    {
    }
}
