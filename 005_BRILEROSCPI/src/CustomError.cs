namespace BRILERO.SCPI
{
    /// <summary>
    /// The instrument's own SCPI errors. A code within -200..-299 is queued as an execution error,
    /// within -300..-399 as a device-specific error; a code shared with ExecutionError reads the same
    /// when cast to it.
    /// </summary>
    public enum CustomError
    {
        Execution_Error = -200,
        invalid_function = -224,
        invalid_password = -224,
        Data_CRC_Error = -230,
        Open_BlueTooth_Failed = -240,
        Function_Not_Support = -241,
        Directory_not_exist = -250,
        SDMemory_is_not_found = -252,
        File_not_found = -256,
        Setion_name_not_found = -301,
        Key_name_not_found = -302,
    }
}
