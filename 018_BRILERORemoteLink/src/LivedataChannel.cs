/*
 * Wraps a module channel as protobuf-serializable live data: the constructor chooses the live-data
 * class from the channel's function type and casts the channel to the matching concrete channel
 * type.
 */
#region

using ProtoBuf;

#endregion

namespace BRILERO.RemoteLink
{
    [ProtoContract]
    public class LivedataChannel
    {
        /// <summary>
        /// The ProtoMember numbers are the field tags on the wire, so changing them breaks reading
        /// data serialized earlier.
        /// </summary>
        [ProtoMember(1)]
        public bool IsEnabled { get; set; }
        [ProtoMember(2)]
        public LDBaseChannel Data { get; set; }

        public LivedataChannel (bool isEnable, BRILERO.Module.BaseChannels.BaseChannel ch)
        {
            // A null or offline channel leaves IsEnabled false and Data null, whatever isEnable
            // says.
            if (ch != null && ch.IsOnline)
            {
                IsEnabled = isEnable;
                // Function types not listed here keep IsEnabled as passed but leave Data null.
                switch ( ch.FunctionType )
                {
                case BRILERO.Module.Base.FunctionType.INPUT:
                case BRILERO.Module.Base.FunctionType.INPUT_INTERN:
                case BRILERO.Module.Base.FunctionType.INPUT_FIXED:
                case BRILERO.Module.Base.FunctionType.INPUT_INTERN_FIXED:
                    // Each branch's cast throws InvalidCastException if the channel is not of that
                    // concrete type.
                    Data = new LDSensor_Channel( (BRILERO.Module.Temperature.Channels.TemperatureMChannel)ch );
                    break;
                case BRILERO.Module.Base.FunctionType.TC:
                case BRILERO.Module.Base.FunctionType.TC_INTERN:
                    Data = new LDTC_Channel( (BRILERO.Module.Temperature.Channels.TC_MChannel)ch );
                    break;
                case BRILERO.Module.Base.FunctionType.PRESSURE:
                case BRILERO.Module.Base.FunctionType.SENSOR_MODULE_PRESSURE:
                    Data = new LDPressure_Channel( (BRILERO.Module.BaseChannels.PressureChannel)ch );
                    break;
                case BRILERO.Module.Base.FunctionType.HUMIDITY:
                case BRILERO.Module.Base.FunctionType.SENSOR_MODULE_HUMIDITY:
                    Data = new LDHumidity_Channel( (BRILERO.Module.BaseChannels.HumidityChannel)ch );
                    break;
                }
            }
        }
    }
}
