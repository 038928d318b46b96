/*
 * Names the common shader texture slots, with Other for any remaining property.
 */
using UnityEngine;

namespace DCM
{
    [System.Serializable]
    public enum CommonShaderProperties
    {
        _MainTex = 0,
        _BumpMap = 1,
        _Cube = 2,
        _DecalTex = 3,
        _Detail = 4,
        _ParallaxMap = 5,

        Other = 6,
    }
}
