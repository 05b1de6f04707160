using UnityEngine;
using Xunit;

namespace HSRCatExtraLIB.Tests
{
    public class PluginTests
    {
        [Fact]
        public void RemovePostProcessingMovesOpaqueMaterialsOfThePrefabAndItsChildren()
        {
            GameObject prefab = new GameObject();
            GameObject child = new GameObject();
            child.transform.SetParent(prefab.transform);
            MeshRenderer transparent = prefab.AddComponent<MeshRenderer>();
            transparent.materials = new[] { new Material { renderQueue = 3000 } };
            MeshRenderer opaque = child.AddComponent<MeshRenderer>();
            opaque.materials = new[] { new Material { renderQueue = 2999 } };

            Plugin.RemovePostProcessing(prefab);
            Plugin.RemovePostProcessing(null);

            Assert.Equal(2900, opaque.materials[0].renderQueue);
            Assert.Equal(3000, transparent.materials[0].renderQueue);
        }
    }
}
