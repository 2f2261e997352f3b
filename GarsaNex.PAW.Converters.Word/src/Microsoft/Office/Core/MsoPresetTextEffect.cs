/*
 * Mirrors the Office preset text-effect enumeration; TypeIdentifier ties it to the type library
 * GUID and full name so it is treated as that same type.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core;

[TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoPresetTextEffect")]
public enum MsoPresetTextEffect
{
    /// <summary>
    /// Mixed sits outside the numbered run at -2.
    /// </summary>
    msoTextEffectMixed = -2,
    /// <summary>
    /// Effect1 is explicitly 0, so each effect's value is its number minus one: msoTextEffect2 is 1
    /// and msoTextEffect50 is 49.
    /// </summary>
    msoTextEffect1 = 0,
    msoTextEffect2,
    msoTextEffect3,
    msoTextEffect4,
    msoTextEffect5,
    msoTextEffect6,
    msoTextEffect7,
    msoTextEffect8,
    msoTextEffect9,
    msoTextEffect10,
    msoTextEffect11,
    msoTextEffect12,
    msoTextEffect13,
    msoTextEffect14,
    msoTextEffect15,
    msoTextEffect16,
    msoTextEffect17,
    msoTextEffect18,
    msoTextEffect19,
    msoTextEffect20,
    msoTextEffect21,
    msoTextEffect22,
    msoTextEffect23,
    msoTextEffect24,
    msoTextEffect25,
    msoTextEffect26,
    msoTextEffect27,
    msoTextEffect28,
    msoTextEffect29,
    msoTextEffect30,
    msoTextEffect31,
    msoTextEffect32,
    msoTextEffect33,
    msoTextEffect34,
    msoTextEffect35,
    msoTextEffect36,
    msoTextEffect37,
    msoTextEffect38,
    msoTextEffect39,
    msoTextEffect40,
    msoTextEffect41,
    msoTextEffect42,
    msoTextEffect43,
    msoTextEffect44,
    msoTextEffect45,
    msoTextEffect46,
    msoTextEffect47,
    msoTextEffect48,
    msoTextEffect49,
    msoTextEffect50
}
