/*
 * Parameterless callback delegate that supplies a single float value on request.
 */
namespace BRILERO.Module.BaseChannels
{
    public delegate float GetAtmosphereHandler();
}
