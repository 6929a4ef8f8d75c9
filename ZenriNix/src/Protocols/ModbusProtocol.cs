/*
 * Reads and writes transmitter settings over Modbus through ModbusApi calls addressed to
 * mSlaveAddress. GetTxSettingsAsync bulk-reads every coil, input register and holding register
 * from address 0 into local caches. It then decodes each entry of
 * GlobalConfig.ConnectedTx.TxSettings by its register type, address and byte selection.
 * SaveTxSettingsAsync writes only the changed settings and then sets the flash-write coil.
 * Byte-sized holding register writes are merged into the cached word, so the caches must be filled
 * by a read before a save. Disconnect and battery reads lower ModbusApi's shared retry and timeout
 * settings for one request and then restore the defaults.
 */
using System;
using System.Threading.Tasks;
using ZenriNix.Helpers.TxSettingHelp;
using ZenriNix.Interfaces;
using HelperLibrary;

namespace  ZenriNix.Protocols
{
	public class ModbusProtocol : Protocol, IProtocol
	{
		/// <summary>
		/// Holds the target unit address. It is replaced after a successful ModbusAddress write, so
		/// later requests follow the unit to its new address.
		/// </summary>
		private byte mSlaveAddress;
		private readonly ushort mNbrCoils;
		private readonly int mCoilArraySize;
		/// <summary>
		/// Holds the coil states packed eight per byte, decoded with the lowest address in bit 0 of
		/// each byte.
		/// </summary>
		private byte[] coils;
		private ushort[] inputRegisters;
		/// <summary>
		/// Holds the cached holding registers, which also serve as the base for single-byte writes
		/// in SendNewIntSettingValueAsync.
		/// </summary>
		private ushort[] holdingRegisters;

		public ModbusProtocol(byte slaveAddress, ushort nbrCoils, ushort nbrInReg, ushort nbrHoldReg)
		{
			mSlaveAddress = slaveAddress;
			mNbrCoils = nbrCoils;
            // For example, 8 coils give 1 + 7/8 = 1 byte and 9 coils give 1 + 8/8 = 2 bytes. Zero
            // coils still give 1 byte, because -1/8 truncates to 0.
            mCoilArraySize = 1 + (nbrCoils - 1) / 8; //the array size is equal to 1 plus the truncated result of nbrCoils minus 1 divided by 8
			coils = new byte[mCoilArraySize];
			inputRegisters = new ushort[nbrInReg];
			holdingRegisters = new ushort[nbrHoldReg];
		}


		public async Task<bool> HandshakeWithTxAsync()
		{
			// 0xFF00 is the Modbus value for switching a coil on, and this single write decides
			// the handshake result.
			bool results = await ModbusApi.WriteSingleCoilAsync(mSlaveAddress, (ushort)TxSettingHelper.GetSetting(Setting.ConnectionStatus).RegisterAdd, 0xFF00);
			if(!results)
			{
				return false;
			}	
			return true;
		}

		public async Task<bool> GetTxSettingsAsync()
		{
			// Each read replaces its whole cache. A null result returns false at once, leaving any
			// caches already replaced earlier in this call.
			var coilResults = await ModbusApi.ReadCoilsAsync(mSlaveAddress, 0, mNbrCoils);
			if(coilResults == null)
			{
				return false;
			}
			coils = coilResults.ToArray();

			var inputRegResults = await ModbusApi.ReadMultipleInputRegistersAsync(mSlaveAddress, 0, (ushort)inputRegisters.Length);
			if(inputRegResults == null)
			{
				return false;
			}			
			inputRegisters = inputRegResults.ToArray();

			var holdingRegResults = await ModbusApi.ReadMultipleHoldingRegistersAsync(mSlaveAddress, 0, (ushort)holdingRegisters.Length);
			if(holdingRegResults == null)
			{
				return false;
			}
			holdingRegisters = holdingRegResults.ToArray();

			foreach (var keyValue in GlobalConfig.ConnectedTx.TxSettings)
			{
				if(keyValue.Value.SettingType == SettingType.String)
				{
					var regType = keyValue.Value.RegisterType;

					//get start address of array index
					int startAdd = keyValue.Value.RegisterAdd;					

					//get end address of array index
					int endAdd = startAdd + keyValue.Value.MaxStringLength / 2;

					// Strings hold two characters per register, high byte first. A start of 10
					// with MaxStringLength 8 reads registers 10 to 13, and a register value of
					// 0x4142 gives "AB". An odd length drops the last character, zero bytes stay
					// in the string as '\0', and a register type other than input or holding
					// stores an empty string.
					string value = "";
					if (regType == RegisterType.InputRegister)
					{
						for (int i = startAdd; i < endAdd; i++)
						{
							value += ((char)(inputRegisters[i] >> 8)).ToString();
							value += ((char)(inputRegisters[i] & 0xFF)).ToString();
						}
					}
					else if (regType == RegisterType.HoldingRegister)
					{
						for (int i = startAdd; i < endAdd; i++)
						{
							value += ((char)(holdingRegisters[i] >> 8)).ToString();
							value += ((char)(holdingRegisters[i] & 0xFF)).ToString();
						}
					}
					keyValue.Value.StringCurrentValue = value;
				}
				else if (keyValue.Value.SettingType == SettingType.Int)
				{
					var regType = keyValue.Value.RegisterType;
					var regByte = keyValue.Value.RegisterByte;
					var regAdd = keyValue.Value.RegisterAdd;
					if (regType == RegisterType.Coil)
					{
						//get the index to the start of the coil array byte associated with the register address
						int arrayIndex = regAdd / 8; 
						// Address 11 gives array index 1 and a shift of 3, which selects bit 3 of
						// the second byte.
						int coilValue = coils[arrayIndex];
						//shift the array byte to put the coil associated with the register in the first bit 
						coilValue = coilValue >> (regAdd - 8 * arrayIndex);
						//clear any remaining bits in coil
						coilValue &= 0x01;
						keyValue.Value.IntCurrentValue = coilValue;
					}
					else if (regType == RegisterType.InputRegister)
					{
						// For example, 0x1234 yields 0x1234 for Word, 0x12 for HighByte and 0x34
						// for LowByte. Any other RegisterByte leaves the current value unchanged.
						if (regByte == RegisterByte.Word)
						{
							keyValue.Value.IntCurrentValue = inputRegisters[regAdd];
						}
						else if (regByte == RegisterByte.HighByte)
						{
							keyValue.Value.IntCurrentValue = inputRegisters[regAdd] >> 8;
						}
						else if (regByte == RegisterByte.LowByte)
						{
							keyValue.Value.IntCurrentValue = inputRegisters[regAdd] & 0xFF;
						}
					}
					else if (regType == RegisterType.HoldingRegister)
					{
						if (regByte == RegisterByte.Word)
						{
							keyValue.Value.IntCurrentValue = holdingRegisters[regAdd];
						}
						else if (regByte == RegisterByte.HighByte)
						{
							keyValue.Value.IntCurrentValue = holdingRegisters[regAdd] >> 8;
						}
						else if (regByte == RegisterByte.LowByte)
						{
							keyValue.Value.IntCurrentValue = holdingRegisters[regAdd] & 0xFF;
						}
					}
				}
			}

			return true;
		}

		public async Task<bool> SaveTxSettingsAsync()
		{
			try
			{
				// Changed settings are written one at a time in dictionary order and are marked
				// applied only after their write succeeds. Any exception, including an index error
				// from a string that is too short, is caught below and skips the flash write.
				foreach (var keyValue in GlobalConfig.ConnectedTx.TxSettings)
				{
					var setting = keyValue.Key;
					var regAdd = keyValue.Value.RegisterAdd;
					var regType = keyValue.Value.RegisterType;
					if (keyValue.Value.SettingType == SettingType.String)
					{
						if (TxSettingHelper.WasChanged(setting))
						{
							var length = keyValue.Value.MaxStringLength;
							var newValue = keyValue.Value.StringValue;
							if (!await SendNewStringSettingValueAsync(newValue, regAdd, regType, length))
							{
								// A refused write leaves the setting changed and ends the save
								// before the flash write.
								throw new Exception("Setting write failed");
							}
							keyValue.Value.StringCurrentValue = keyValue.Value.StringValue;
						}
					}
					else if (keyValue.Value.SettingType == SettingType.Int)
					{
						if (TxSettingHelper.WasChanged(setting))
						{
							var regByte = keyValue.Value.RegisterByte;
							var newValue = keyValue.Value.IntValue;
							if (!await SendNewIntSettingValueAsync(newValue, regAdd, regType, regByte))
							{
								throw new Exception("Setting write failed");
							}
							keyValue.Value.IntCurrentValue = keyValue.Value.IntValue;
							// Once the unit's address changes, every later write in this loop and
							// the flash command go to the new address.
							if(setting == Setting.ModbusAddress.ToString())
							{
								mSlaveAddress = (byte)newValue;
							}
						}
					}
				}
			}
			catch(Exception)
			{
				OnSerialError(new HelperLibrary.EventArg.StringEventArgs("Saving Settings Failed"));
				return false;
			}

			// send command to transmitter to start write to flash
			var result = await ModbusApi.WriteSingleCoilAsync(mSlaveAddress, (ushort)TxSettingHelper.GetSetting(Setting.WriteToFlash).RegisterAdd, 0xFF00);
			if(!result)
			{
				return false;
			}
			// delay for 100ms to allow time for transmitter to write properly. If this is removed, there are occasionally write errors when there are multiple setting changes
			System.Threading.Thread.Sleep(100);
			return true;
		}

		

		public async Task<bool> DisconnectTxAsync()
        {
			// disconnect with one attempt only without the need to verify the response
			ModbusApi.NbrAttempts = 1;
			
			// 0x0000 switches the connection coil off, and with NbrAttempts set to 1 the write is
			// not retried.
			bool result = await ModbusApi.WriteSingleCoilAsync(mSlaveAddress, (ushort)TxSettingHelper.GetSetting(Setting.ConnectionStatus).RegisterAdd, 0x0000);

			ModbusApi.NbrAttempts = ModbusApi.Default_NbrAttempts;
			
			if(!result)
			{
				return false;
			}
			return true;
		}

		public async Task<string> ReadVBatAsync()
        {
			// read VBat with one attempt only without the need to verify the response
			ModbusApi.NbrAttempts = 1;
			// The timeout is 250 ms over the USB endcap and 1500 ms for any other connection.
			ModbusApi.Timeout_ms =  GlobalConfig.ConnectionInterface == ConnectionType.UsbEndcap ? 250 : 1500;
			var VBatReading = await ModbusApi.ReadMultipleInputRegistersAsync(mSlaveAddress, (ushort)TxSettingHelper.GetSetting(Setting.ReadVBat).RegisterAdd, 1);
			ModbusApi.NbrAttempts = ModbusApi.Default_NbrAttempts;
			ModbusApi.Timeout_ms = ModbusApi.Default_Timeout_ms;
			if (VBatReading == null)
			{
				return null;
			}
			// A register value of 3600 becomes "3.60V", with the decimal separator taken from the
			// current culture. A failed read returns null rather than an error string.
			var voltage = VBatReading[0]/1000.0;
			return $"{voltage:0.00}V";
		}

		public async Task<bool> EraseLogAsync()
		{
			try
			{
				// A refused write or any exception returns false without raising OnSerialError.
				var result = await ModbusApi.WriteSingleCoilAsync(mSlaveAddress, (ushort)TxSettingHelper.GetSetting(Setting.EraseLog).RegisterAdd, 0xFF00);
				if(!result)
				{
					return false;
				}
            }
            catch
            {
                return false;
            }
			return true;
		}

		public async Task<string> UnloadLog()
		{
			var data = "";
			try
			{
				// The register at the LogSize address holds the number of entries, and the entries
				// follow in the input registers directly after it.
				var logSize = await ModbusApi.ReadMultipleInputRegistersAsync(mSlaveAddress, (ushort)TxSettingHelper.GetSetting(Setting.LogSize).RegisterAdd, 1);
				if(logSize == null)
				{
					return null;
				}
				var logData = await ModbusApi.ReadMultipleInputRegistersAsync(mSlaveAddress, (ushort)(TxSettingHelper.GetSetting(Setting.LogSize).RegisterAdd + 1), logSize[0]);
				if(logData == null)
				{
					return null;
				}
				foreach (var dataByte in logData)
				{
					// Only the low byte of each register is kept and written in decimal on its own
					// line, so a register value of 0x0141 appends "65".
					byte ch = (byte)dataByte;			
					data+=ch.ToString();
					data+=Environment.NewLine;
				}
			}
			catch
			{
				// Any exception replaces the text built so far with this message, whereas a null
				// read returns null.
				data = "Logging Not Supported";
			}
			return data;
		}

		private async Task<bool> SendNewStringSettingValueAsync(string newValue, int startAdd, RegisterType regType, int length)
		{
			if (regType == RegisterType.HoldingRegister)
			{
				// Packs two characters into each register, with the even-index character in the
				// high byte: "ABCD" with length 4 gives 0x4142 and 0x4344. newValue must have at
				// least length rounded down to an even number of characters, or the indexing
				// throws.
				ushort[] values = new ushort[length / 2];
				for (int i = 0; i < length / 2; i++)
				{
					values[i] |= (ushort)newValue[i * 2 + 1];
					values[i] |= (ushort)(newValue[i * 2] << 8);
				}
				bool result = await ModbusApi.WriteMultipleHoldingRegistersAsync(mSlaveAddress, (ushort)startAdd, (ushort)(length / 2), values);
				if(!result)
				{
					return false;
				}
				return true;
			}
			// Strings in any register type other than holding registers are not written and report
			// failure.
			return false;
		}

		private async Task<bool> SendNewIntSettingValueAsync(int newValue, int regAdd, RegisterType regType, RegisterByte regByte)
		{
			if (regType == RegisterType.Coil)
			{
				// newValue is sent unchanged as the coil value.
				bool result = await ModbusApi.WriteSingleCoilAsync(mSlaveAddress, (ushort)regAdd, (ushort)newValue);
				if(!result)
				{
					return false;
				}
				return true; 
			}
			else if (regType == RegisterType.HoldingRegister)
			{
				// Merges the new byte into the cached word and then writes the whole register.
				// With a cached 0x1234 and a new value of 0x56, HighByte gives 0x5634 and LowByte
				// gives 0x1256.
				if (regByte == RegisterByte.HighByte)
				{
					holdingRegisters[regAdd] &= 0x00FF;
					holdingRegisters[regAdd] |= (ushort)(newValue << 8);
				}
				else if (regByte == RegisterByte.LowByte)
				{
					holdingRegisters[regAdd] &= 0xFF00;
					holdingRegisters[regAdd] |= (ushort)newValue;
				}
				else if (regByte == RegisterByte.Word)
				{
					holdingRegisters[regAdd] = (ushort)newValue;
				}
				bool result = await ModbusApi.WriteHoldingRegisterAsync(mSlaveAddress, (ushort)regAdd, holdingRegisters[regAdd]);
				if(!result)
				{
					return false;
				}
				return true;
			}
			// Input registers and any other types are not written. Returning false here makes
			// SaveTxSettingsAsync throw and report failure.
			return false;
		}
	}
}
