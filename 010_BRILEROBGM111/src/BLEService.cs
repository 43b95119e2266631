/*
 * Runs a single Bluetooth module behind a serial port, using two background threads. One thread
 * waits for serial receive events and signals a shared AutoResetEvent. The other resets the
 * module, then loops: it polls native events and runs a state machine of boot, connect, handshake
 * and data. When no event is pending, it carries out the queued Operation or blocks on that event.
 * It then sends one queued outgoing frame in 20-byte packets. Public methods only set Operation or
 * enqueue data and signal the event, so they need Start to have run first. A timer drops the link
 * and starts broadcasting again if the handshake does not finish in time.
 */
using BRILERO.Core;
using BRILERO.Core.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using SelreFen.Comm.Core;
using SelreFen.IO.Log;

namespace BRILERO.BGM111 {
	public class BLEService {
		private static object syncObj = new object();
		private static BLEService _Instance = null;
		/// <summary>
		/// Double-checked lock so concurrent first callers get the same instance.
		/// </summary>
		public static BLEService Instance {
			get {
				if (_Instance == null) {
					lock (syncObj) {
						if (_Instance == null) {
							_Instance = new BLEService();
						}
					}
				}
				return _Instance;
			}
		}

		/// <summary>
		/// Holding the delegates in fields keeps them reachable while the native library may still
		/// call them.
		/// </summary>
		BGM111Native.OutputDelegate output;
		BGM111Native.InputDelegate input;
		BGM111Native.PeekDelegate peek;

		iSerialPort _SerialComm = new iSerialPort("COM7", 9600, 0, 8, System.IO.Ports.StopBits.One);
		BLEServiceStatus _Status = BLEServiceStatus.Unkown;
		Thread _SerialPortReceivedThread = null;
		AutoResetEvent _Wait2ReceiveEvent = null;
		Thread _BLEFrameReceivedThread = null;
		Timer _HandshakeTimer = null;

		private bool _livedataEnable = false;
		private int _LiveDataSendIntervalMilliseconds = 1000;
		Timer _LiveDataSendTimer = null;

		private List<List<byte>> _senddatas = new List<List<byte>>();

		private BLEService() {
			Status = BLEServiceStatus.Unkown;
			Enabled = false;
			HandShaked = false;

			byte[] mac = new byte[6];
			MACAddressBytes = mac;
			BLEName = GetBLENameFromHostModel(BRILEROHost.Model, BELANME_MAXLENGTH);
			VID = 11801;
			PID = 672;
		}

		/*
		 * 
		 * bleName长度不能超过16
		 * ?    : 使用SN为Name
		 * 其它  : 直接采用
		 * 
		 */
		private string GetBLENameFromHostModel(string model, int maxLength) {
			// Because && binds tighter than ||, the serial number is used when the model is null
			// or empty, or is one or two characters starting with '?'. A serial number longer than
			// the limit keeps its last maxLength characters.
			if (string.IsNullOrEmpty(model) || (model.Length == 1 || model.Length == 2) && model.StartsWith("?")) {
				string sn = BRILEROHost.SerialNumber;
				if (!string.IsNullOrEmpty(sn)) {
					if (sn.Length > maxLength)
						sn = sn.Substring(sn.Length - maxLength, maxLength);
				}
				return sn;
			} else {
				if (model.Length > maxLength) {
					string[] ss = model.Split('-');
					StringBuilder sb = new StringBuilder();
					int oldCount = 0;
					foreach (string s in ss) {
						// Whole dash-separated segments are added while the total stays under
						// maxLength. For example, "ABC-DEFGHI-JKLMNOP" (18 chars) gives
						// "ABC-DEFGHI", because adding "-JKLMNOP" would reach 18. A first segment
						// of 15 or more characters yields an empty name.
						if (oldCount + s.Length + 1 < maxLength) {
							if (oldCount > 0)
								sb.Append('-');
							sb.Append(s);
							oldCount = sb.Length;
						} else {
							break;
						}
					}
					return sb.ToString();
				} else {
					return model;
				}
			}
		}

		public const int BELANME_MAXLENGTH = 16;

		public bool Start() {
			bool bRet;
			if (_Wait2ReceiveEvent == null) {
				_Wait2ReceiveEvent = new AutoResetEvent(false);
			}

			try {
				bRet = _SerialComm.Open();
				if (!bRet)
					return false;

				output = new BGM111Native.OutputDelegate(_Output);
				input = new BGM111Native.InputDelegate(_Input);
				peek = new BGM111Native.PeekDelegate(_Peek);

				// The callbacks must be registered before the frame thread starts, because its
				// first action is a reset command that writes through _Output.
				BGM111Native.ble_initialize_nonblock(output, input, peek);
			} catch (Exception ex) {
				LogHelper.WriteError(typeof(BLEService), ex.Message);
				return false;
			}

			// The thread fields are checked for null, so calling Start again does not create
			// duplicate threads.
			if (_SerialPortReceivedThread == null) {
				_SerialPortReceivedThread = new Thread(new ThreadStart(OnSerialPortReceiving));
				_SerialPortReceivedThread.IsBackground = true;
				_SerialPortReceivedThread.Start();
			}

			if (_BLEFrameReceivedThread == null) {
				_BLEFrameReceivedThread = new Thread(new ThreadStart(OnBLEFrameReceiving));
				_BLEFrameReceivedThread.IsBackground = true;
				Helper.SetThreadAffinity(_BLEFrameReceivedThread);
				_BLEFrameReceivedThread.Start();
			}

			return true;
		}

		public void Stop() {
			if (_SerialPortReceivedThread != null) {
				try {
					_SerialPortReceivedThread.Abort();
					_SerialPortReceivedThread.Join(1000);
				} catch { } finally {
					_SerialPortReceivedThread = null;
				}
			}

			if (_BLEFrameReceivedThread != null) {
				try {
					_BLEFrameReceivedThread.Abort();
					_BLEFrameReceivedThread.Join(1000);
				} catch { } finally {
					_BLEFrameReceivedThread = null;
				}
			}

			if (_Wait2ReceiveEvent != null) {
				_Wait2ReceiveEvent.Close();
				_Wait2ReceiveEvent = null;
			}
		}

		#region Threads

		private void OnSerialPortReceiving() {
			uint eventMask;
			uint maxSize = 2048;
			byte[] buffer = new byte[maxSize];
			iSerialPort.COMSTAT linestatue = new iSerialPort.COMSTAT();
			uint dwError = 0;
			uint cbInQue = 0;

			int handle = _SerialComm.Handle;

			if (handle == -1) return;

			iSerialPort.SetCommMask(handle, iSerialPort.EV_RXCHAR);
			while (true) {
				if (iSerialPort.WaitCommEvent(handle, out eventMask, System.IntPtr.Zero)) {
					// The mask is set again after every completed wait, so the next wait still
					// reports received characters.
					iSerialPort.SetCommMask(handle, iSerialPort.EV_RXCHAR);

					// 收到数据
					if ((eventMask & iSerialPort.EV_RXCHAR) != 0) {
						if (iSerialPort.ClearCommError((IntPtr)handle, ref dwError, ref linestatue) == true && dwError != 0) {
							iSerialPort.PurgeComm(handle, 5u);
						} else {
							cbInQue = linestatue.cbInQue;
							// Only a non-empty input queue signals the event; a line error instead
							// purges the port and signals nothing.
							if (cbInQue != 0) {
								if (_Wait2ReceiveEvent != null)
									_Wait2ReceiveEvent.Set();
							}
						}
					}
				}
			}
		}

		// 通过Usb写数据
		void _Output(uint dataLength, IntPtr data) {
			byte[] _data = new byte[dataLength];
			Marshal.Copy(data, _data, 0, (int)dataLength);

			_SerialComm.Write(_data, (int)dataLength);
		}

		// 通过Usb读数据
		int _Input(uint dataLength, IntPtr data) {
			int len = (int)dataLength;
			int offset = 0;
			int bytesToRead = 0;
			int count = 0;
			byte[] _data = new byte[len];

			while (len > 0) {
				// Bytes are read only once the whole remaining length is buffered; otherwise it
				// waits for the receive signal and loops.
				bytesToRead = _SerialComm.BytesToRead;
				if (len <= bytesToRead) {
					int _n = _SerialComm.Read(_data, offset, len);
					offset += _n;
				} else {
					// The timeout is the transfer time of len bytes at 8 bits each, plus 100 ms.
					// For 4 bytes at 9600 baud, 4*8000/9600 = 3, so it waits 103 ms.
					int waitMilliSecond = len * 1000 * 8 / _SerialComm.BaudRate + 100;
					if (_Wait2ReceiveEvent.WaitOne(waitMilliSecond, false) == false) {
						// A signalled wait resets count, so -1 is returned only on the third
						// timeout in a row.
						if (count++ >= 2)
							return -1;
					} else count = 0;
					continue;
				}
				len -= offset;
			}
			Marshal.Copy(_data, 0, data, (int)dataLength);
			return (int)dataLength;
		}

		int _Peek() {
			return _SerialComm.BytesToRead;
		}

		private void OnBLEFrameReceiving() {
			BGM111Native.ble_cmd_system_reset(0);
			// The pause gives the module time to reboot before events are polled.
			Thread.Sleep(2000);

			while (true) {
				IntPtr evt = BGM111Native.ble_peek_event();
				if (evt == IntPtr.Zero) {
					// With no pending event, the queued operation runs. Its default branch blocks
					// until serial data, a new operation or a send request sets the event.
					HandleOperations(this.Operation);
				} else {
					ble_cmd_packet packet = (ble_cmd_packet)Marshal.PtrToStructure(evt, typeof(ble_cmd_packet));
					HandleEvents(ref packet);
				}

				lock (_senddatas) {
				if (_senddatas.Count > 0 && _senddatas[0].Count > 0) {
					byte[] FrameToSend = _senddatas[0].ToArray();
					// Ceiling division into MaxPackLength chunks. A 45-byte frame gives (45+19)/20
					// = 3 packets: bytes 0-19 and 20-39 in the loop, then 5 bytes from index 40.
					int allPackNum = (FrameToSend.Length + MaxPackLength - 1) / MaxPackLength;
					for (int i = 0; i < allPackNum - 1; i++) {
						SendData(ConnectionHandle, Attribute, _senddatas[0].GetRange(i * MaxPackLength, MaxPackLength).ToArray());
					}
					int lastStartIndex = (allPackNum - 1) * MaxPackLength;
					int lastToSentLength = FrameToSend.Length - lastStartIndex;
					SendData(ConnectionHandle, Attribute, _senddatas[0].GetRange(lastStartIndex, lastToSentLength).ToArray());
					// Only one queued frame is sent per loop pass, and the queue lock is held
					// while it is sent, so SendData(byte[]) callers wait.
					_senddatas.RemoveAt(0);
				}
				}
			}
		}

		private void HandleEvents(ref ble_cmd_packet evt) {
			switch (BGM111Native.GetMsgId(evt.header)) {
				case BGM111Native.msg_evt_system_boot_id: {
						// Status passes through Booted to Initialized. Listeners see both changes,
						// with the address and firmware version read in between.
						Status = BLEServiceStatus.Booted;
						ConnectionHandle = 0;
						Enabled = false;

						ble_msg_system_boot_evt_t boot = ble_msg_system_boot_evt_t.TryParse(evt.data);
						ushort major = boot != null ? boot.major : (ushort)0;

						byte[] mac;
						BGM111Native.ble_getAddress(out mac);
						MACAddressBytes = mac;
						string version;
						if (BGM111Native.ble_getFirmwareVersion(out version)) {
							FirmwareVersion = version == null ? string.Empty : version.TrimEnd('\0');
						}
						Status = BLEServiceStatus.Initialized;
					}
					break;
				case BGM111Native.msg_evt_le_connection_closed_id:
					StopHandshakeTimeout();
					StopLiveDataSendTimer();
					// Broadcasting is requested again only if StartBroadcasting was the last
					// public call; StopBroadcasting clears Enabled and prevents it.
					if (Enabled) {
						ConnectionHandle = 0;
						Operation = BLEOperation.StartBroadcasting;
					}
					break;
				case BGM111Native.msg_evt_le_connection_opened_id:
					ble_msg_le_connection_opened_evt_t conn = ble_msg_le_connection_opened_evt_t.TryParse(evt.data);
					ConnectionHandle = conn != null ? conn.connection : (byte)0;
					Status = BLEServiceStatus.Connected;
					// The peer must complete the handshake within 10 seconds, or
					// HandshakeTimer_Tick disconnects it.
					StartHandshakeTimeout(10000);
					break;
				case BGM111Native.msg_evt_gatt_server_characteristic_status_id:
					ble_msg_gatt_server_characteristic_status_evt_t cs = ble_msg_gatt_server_characteristic_status_evt_t.TryParse(evt.data);
					if (cs == null)
						break;
					Attribute = cs.characteristic;

					// When the client turns on the characteristic's configuration, the deadline
					// becomes 5 seconds and the "CODE?" query is sent. The peer must answer with
					// data starting with '@'.
					if (cs.status_flags == ble_msg_gatt_server_characteristic_status_flag.gatt_server_client_config) {
						StartHandshakeTimeout(5000);
						SendData(ConnectionHandle, Attribute, "CODE?\r\n");
					}
					break;
				case BGM111Native.msg_evt_gatt_server_attribute_value_id:
					ble_msg_gatt_server_attribute_value_evt_t av = ble_msg_gatt_server_attribute_value_evt_t.TryParse(evt.data);

					// Values written to any other attribute than the one saved from the status
					// event are ignored.
					if (av != null && av.attribute == Attribute) {
						if (HandShaked) {
							if (OnDataReceived != null)
								OnDataReceived(av.connection, av.attribute, av.value);
						} else if (av.value != null && av.value.data != null && av.value.data.Any() && av.value.data[0] == '@') {
							StopHandshakeTimeout();
							HandShaked = true;
						}
					}
					break;
				default:
					break;
			}
		}

		private void HandleOperations(BLEOperation operation) {
			switch (operation) {
				case BLEOperation.StartBroadcasting: {
						HandShaked = false;
						// Operation is cleared only on success, so a failed start is retried on
						// every idle pass of the frame thread.
						if (BGM111Native.ble_startBroadcast(BLEName, VID, PID, MACAddressBytes)) {
							Status = BLEServiceStatus.Broadcasting;
							Operation = BLEOperation.None;
						}
					}
					break;
				case BLEOperation.StopBroadcasting: {
						// An open connection is closed before advertising stops.
						if (Status == BLEServiceStatus.Connected) {
							if (BGM111Native.ble_stopConnection(ConnectionHandle))
								Status = BLEServiceStatus.Broadcasting;
						}
						if (BGM111Native.ble_stopBroadcast(0)) {
							Status = BLEServiceStatus.Booted;
							Operation = BLEOperation.None;
						}
					}
					break;
				case BLEOperation.Reset: {
						BGM111Native.ble_cmd_system_reset(0);
						Thread.Sleep(1000);
						Operation = BLEOperation.None;
					}
					break;
				default:
					// Waits with no timeout; the event is shared with the serial thread and all
					// public request methods.
					_Wait2ReceiveEvent.WaitOne();
					break;
			}
		}

		#endregion

		#region Handshake

		public bool Enabled { get; private set; }

		public BLEServiceStatus Status {
			get {
				return _Status;
			}
			// Listeners are called only on a real change, with the new value first, on whichever
			// thread set it (frame thread or timer).
			private set {
				if (_Status != value) {
					BLEServiceStatus pre = _Status;
					_Status = value;
					if (OnStatusChanged != null)
						OnStatusChanged(_Status, pre);
				}
			}
		}

		public byte[] MACAddressBytes { get; private set; }
		public string MACAddressText {
			get {
				if (MACAddressBytes != null && MACAddressBytes.Length == 6) {
					// Bytes are formatted in array order, e.g. {1,2,3,0xAB,0xCD,0xEF} becomes
					// "01:02:03:AB:CD:EF"; any other length gives an empty string.
					return string.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}",
						MACAddressBytes[0], MACAddressBytes[1], MACAddressBytes[2], MACAddressBytes[3], MACAddressBytes[4], MACAddressBytes[5]);
				}
				return string.Empty;
			}
		}
		public string BLEName { get; set; }
		public ushort VID { get; set; }
		public ushort PID { get; set; }
		public string FirmwareVersion { get; private set; }

		private BLEOperation Operation { get; set; }
		public byte ConnectionHandle { get; private set; }
		public ushort Attribute { get; private set; }
		public bool HandShaked { get; private set; }

		private void StartHandshakeTimeout(int delayMilliseconds) {
			// One one-shot timer is reused; each call restarts the countdown instead of adding
			// another timer.
			if (_HandshakeTimer == null)
				_HandshakeTimer = new Timer(new TimerCallback(HandshakeTimer_Tick), null, delayMilliseconds, Timeout.Infinite);
			else
				_HandshakeTimer.Change(delayMilliseconds, Timeout.Infinite);
		}

		private void StopHandshakeTimeout() {
			if (_HandshakeTimer != null)
				_HandshakeTimer.Change(Timeout.Infinite, Timeout.Infinite);
		}

		/// <summary>
		/// Runs on a timer thread: it drops the link if still connected, then queues a reset, which
		/// StartBroadcasting then replaces before the frame thread reads Operation.
		/// </summary>
		private void HandshakeTimer_Tick(object state) {
			if (Status == BLEServiceStatus.Connected) {
				if (BGM111Native.ble_stopConnection(ConnectionHandle))
					Status = BLEServiceStatus.Broadcasting;
			}
			Reset();
			StartBroadcasting();
		}

		private void StartLiveDataSendTimer(int timeIntervalMillisecond) {
			_LiveDataSendIntervalMilliseconds = timeIntervalMillisecond;
			if (_LiveDataSendTimer == null)
				_LiveDataSendTimer = new Timer(new TimerCallback(LiveDataSendIntervalTick), null, 50, _LiveDataSendIntervalMilliseconds);
			else
				_LiveDataSendTimer.Change(50, _LiveDataSendIntervalMilliseconds);

			_livedataEnable = true;
		}

		private void StopLiveDataSendTimer() {
			_livedataEnable = false;
			if (_LiveDataSendTimer != null)
				_LiveDataSendTimer.Change(Timeout.Infinite, Timeout.Infinite);
		}
		const string _LiveDataCMD = "DATA:LIVe:ECHO?";
		/// <summary>
		/// Nothing is sent to the module here; listeners receive the UTF-8 bytes of the query text
		/// plus the current connection and attribute.
		/// </summary>
		private void LiveDataSendIntervalTick(object state) {
			if (_livedataEnable) {
				byte[] bytes = Encoding.UTF8.GetBytes(_LiveDataCMD);
				if (OnBLELiveDataReceived != null)
					OnBLELiveDataReceived(ConnectionHandle, Attribute, bytes);
			}
		}

		public delegate void OnBLELiveDataReceivedHandler(byte connection, ushort attribute, byte[] bytes);
		public delegate void OnDataReceivedHandle(byte connection, ushort attribute, ble_uint8array arrayValue);
		public delegate void OnStatusChangedHandle(BLEServiceStatus curStatus, BLEServiceStatus preStatus);

		public OnDataReceivedHandle OnDataReceived = null;
		public OnStatusChangedHandle OnStatusChanged = null;
		public OnBLELiveDataReceivedHandler OnBLELiveDataReceived = null;

		public bool DataLiveUpLoadStatusChanged(bool isUpLoad, int timeIntervalMillisecond) {
			// Live data can only be switched on or off while connected and after the handshake.
			if (!HandShaked || Status != BLEServiceStatus.Connected) return false;
			bool useLiveData = isUpLoad;
			int IntervalMillisecond = timeIntervalMillisecond;
			try {
				if (useLiveData && Status == BLEServiceStatus.Connected)
					StartLiveDataSendTimer(timeIntervalMillisecond);
				else StopLiveDataSendTimer();
				return true;
			} catch (Exception ex) {
				LogHelper.WriteInfo(typeof(BLEService), ex.Message);
				return false;
			}
		}
		private bool SendData(byte connection, ushort attribute, string cmd) {
			byte[] bytes = Encoding.UTF8.GetBytes(cmd);
			return SendData(connection, attribute, bytes);
		}

		private bool SendData(byte connection, ushort attribute, byte[] pData) {
			// Data for a connection other than the current one is refused.
			if (pData == null || connection != ConnectionHandle)
				return false;
			// Length is cast to a byte, which holds for the 20-byte packets built by the frame
			// thread.
			byte length = (byte)pData.Length;
			IntPtr data = Marshal.AllocHGlobal(length);
			Marshal.Copy(pData, 0, data, length);
			bool r = BGM111Native.ble_sendData(connection, attribute, data, length);
			Marshal.FreeHGlobal(data);
			return r;
		}

		public void SendData(byte[] data) {
			if (data != null && data.Length > 0) {
				// The caller's bytes are copied into a new list, and the frame thread is woken to
				// send them.
				lock (_senddatas) _senddatas.Add(new List<byte>(data));
				if (_Wait2ReceiveEvent != null)
					this._Wait2ReceiveEvent.Set();
			}
		}

		/// <summary>
		/// Size of each packet handed to ble_sendData.
		/// </summary>
		const int MaxPackLength = 20;

		#endregion

		#region Methods

		/// <summary>
		/// 启动广播
		/// </summary>
		/// <returns></returns>
		public bool StartBroadcasting() {
			StopHandshakeTimeout();
			StopLiveDataSendTimer();

			// This only queues the request; the frame thread performs it, so true means queued,
			// not started.
			Operation = BLEOperation.StartBroadcasting;
			Enabled = true;
			HandShaked = false;
			if (_Wait2ReceiveEvent != null)
				this._Wait2ReceiveEvent.Set();
			return true;
		}
		/// <summary>
		/// 停止广播
		/// </summary>
		/// <returns></returns>
		public bool StopBroadcasting() {
			StopHandshakeTimeout();
			StopLiveDataSendTimer();

			Operation = BLEOperation.StopBroadcasting;
			Enabled = false;
			if (_Wait2ReceiveEvent != null)
				this._Wait2ReceiveEvent.Set();
			return true;
		}

		public void Reset() {
			// The frame thread resets the module and pauses 1 second; the boot event that follows
			// reinitializes the state.
			Operation = BLEOperation.Reset;
			if (_Wait2ReceiveEvent != null)
				this._Wait2ReceiveEvent.Set();
		}

		#endregion
	}
}
