/*
 * Transfer functions for scaling, each tagged with a description key. Switch (16) and Formula (32)
 * sit apart from the contiguous curve values 0 to 4.
 */
using SelreFen.Application.Core;

namespace BRILERO.Module.Common
{
    public enum XferFunType
    {
        [EnumDescription("Scale_Linear")]
        Linear = 0,
        [EnumDescription("Scale_SquareRoot")]
        SquareRoot = 1,
        [EnumDescription("Scale_Square")]
        Square = 2,
        [EnumDescription("Scale_Pow3SquareRoot")]
        Pow3SquareRoot = 3,
        [EnumDescription("Scale_Pow5SquareRoot")]
        Pow5SquareRoot = 4,
        [EnumDescription("Scale_Switch")]
        Switch = 16,
        [EnumDescription("Scale_Formula")]
        Formula = 32
    }
}
