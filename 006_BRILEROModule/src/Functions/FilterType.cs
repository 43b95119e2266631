/*
 * Filter kinds with description keys; Normal aliases Average (1) and has no description attribute.
 */
using SelreFen.Application.Core;

namespace BRILERO.Module.Functions
{
    public enum FilterType
    {
        [EnumDescription("Filter_Type_FirstOrder")]
        FirstOrder = 0,
        [EnumDescription("Filter_Type_Average")]
        Average = 1,
        Normal = 1
    }
}
