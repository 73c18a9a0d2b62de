/*
 * Four enums number their members from 0 in declared order. BOMBTYPE.Planar and GAFTTYPE.Planar
 * are both 0 but belong to different types. EanFrame holds X, Y, Width and Height as ushorts, so
 * each ranges from 0 to 65535.
 */
using UnityEngine;

namespace Xft
{
    #region _XftEffect_Base

    public enum BOMBTYPE
    {
        Planar,
        Spherical,
        Cylindrical,

     }

    public enum GAFTTYPE
    {
        Planar,
        Spherical,
    }


    public enum BOMBDECAYTYPE
    {
        None,
        Linear,
        Exponential,

    }

    public enum AFFECTORTYPE
    {
        RotateAffector,
        UVAffector,
        UVRotAffector,
        ScaleAffector,
        ColorAffector,
        GravityAffector,
        BombAffector,
        AirFieldAffector,
        JetAffector,
        VortexAffector,
        TurbulenceAffector,
    }

    #endregion

    #region subtypes

    public struct EanFrame
    {
        public ushort X;
        public ushort Y;
        public ushort Width;
        public ushort Height;
    }
    #endregion
}
