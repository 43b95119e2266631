// Stands in for SelreFen.Protocols.SCPI.ExecutionError: SCPI execution errors (-200 to -299).
namespace SelreFen.Protocols.SCPI
{
    /// <summary>
    /// SCPI execution errors. A name with a number carries that code; the others take the code of
    /// the SCPI table that means the same, so names of one meaning share a code.
    /// </summary>
    public enum ExecutionError
    {
        Execution_Error = -200,
        Execution_error_200 = -200,
        AddressError_200 = -200,
        Command_Execute_Failed = -200,
        InGeneral = -200,
        InvalidWhileInLocal = -201,
        InvalidWhileInLocal_201 = -201,
        Parameter_Error = -220,
        Execution_error_220 = -220,
        DataOutOfRange_220 = -220,
        ParameterDataTypeError = -220,
        Setting_conflict = -221,
        SettingConflict = -221,
        HardwareNotAvailable_221 = -221,
        InvalidDate = -222,
        Illegal_parameter_value = -224,
        Illegal_Parameter_Value = -224,
        Execution_error_224 = -224,
        InvalidIndentifier = -224,
        HardwareAbsent = -241,
        File_name_not_found = -256,
        Execution_error_256 = -256,
        File_Name_Error = -257,
        InvalidFilename = -257,
        ProgramError = -280,
    }
}
