/*
 * Drives a transmitter over a text-based serial exchange. Each public method wraps blocking
 * SendLegacySerialData calls in Task.Run and records the results through TxSettingHelper. Replies
 * are parsed with GetValueLines, and values are looked up by their exact label text, so a reply
 * whose label differs makes the method report failure. Errors caught inside the try blocks raise
 * OnSerialError and come back to the caller as false.
 */
using ZenriNix.Helpers.TxSettingHelp;
using ZenriNix.Interfaces;
using HelperLibrary.EventArg;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace  ZenriNix.Protocols
{
	public class Legacy2Protocol : Protocol, IProtocol
	{
		
        /// <summary>
        /// Sends each command in the list in order. The literal entry "value" is replaced by
        /// newValue in decimal, so ["A", "value"] with 25 sends "A" and then "25". An empty list
        /// sends nothing, and every reply is discarded.
        /// </summary>
        private void SendNewSettingValue(int newValue, string[] legacySerialCommands)
        {
            foreach (string txString in legacySerialCommands)
			{
				if(txString == "value")
				{					
					SendLegacySerialData(Convert.ToString(newValue), 0);
				}
				else
				{
					SendLegacySerialData(txString, 0);
				}
			}
        }

		public async Task<bool> HandshakeWithTxAsync()
        {
			bool output = true;
			// output is captured by the lambda and read only after the await, so a false set in
			// the catch reaches the caller.
			await Task.Run(() =>
			{
				Thread.Sleep(50);
				try
				{
					// The "Variant" and "Firmware Version" labels must match the reply exactly,
					// including case. An exception from the exchange, the parsing or either lookup
					// lands in the catch.
					var valueLines = GetValueLines(SendLegacySerialData("ab24", 0));
					TxSettingHelper.SetCurrentValue(Setting.ModelNo, valueLines["Variant"]);
					TxSettingHelper.SetCurrentValue(Setting.FirmwareVersion, valueLines["Firmware Version"]);
				}
				catch (Exception)
				{
					OnSerialError(new StringEventArgs("Getting Settings Failed"));
					output = false;
				}
			});
			return output;
		}

		public async Task<bool> GetTxSettingsAsync()
        {
			bool output = true;
			await Task.Run(() =>
			{
				try
				{
					// A lookup that fails stops the sequence here. Settings already stored keep
					// their new values, and the later ones are left untouched.
					var valueLines = GetValueLines(SendLegacySerialData(2, 0));
					TxSettingHelper.SetCurrentValue(Setting.Frequency, valueLines["frequency setting = (10 x f) - 150"]);
					TxSettingHelper.SetCurrentValue(Setting.PowerMode, valueLines["power setting"]);
					TxSettingHelper.SetCurrentValue(Setting.SwitchOnDelay, valueLines["switch on delay (days)"]);
					TxSettingHelper.SetCurrentValue(Setting.OnCycles1, valueLines["on time (cycles)"]);
					TxSettingHelper.SetCurrentValue(Setting.OffTime1, valueLines["off time (1/10ths of seconds)"]);
					TxSettingHelper.SetCurrentValue(Setting.OnTimex10Multiplier, valueLines["on time x10 multiplier"]);
					TxSettingHelper.SetCurrentValue(Setting.IHystUpper0, valueLines["Ihyst. upper 0"]);
					TxSettingHelper.SetCurrentValue(Setting.IHystLower0, valueLines["Ihyst. lower 0"]);
					TxSettingHelper.SetCurrentValue(Setting.IHystUpper1, valueLines["Ihyst. upper 1"]);
					TxSettingHelper.SetCurrentValue(Setting.IHystLower1, valueLines["Ihyst. lower 1"]);
					TxSettingHelper.SetCurrentValue(Setting.IHystUpper2, valueLines["Ihyst. upper 2"]);
					TxSettingHelper.SetCurrentValue(Setting.IHystLower2, valueLines["Ihyst. lower 2"]);
					TxSettingHelper.SetCurrentValue(Setting.PHystUpper0, valueLines["Physt. upper 0"]);
					TxSettingHelper.SetCurrentValue(Setting.PHystLower0, valueLines["Physt. lower 0"]);
					TxSettingHelper.SetCurrentValue(Setting.PHystUpper1, valueLines["Physt. upper 1"]);
					TxSettingHelper.SetCurrentValue(Setting.PHystLower1, valueLines["Physt. lower 1"]);
					TxSettingHelper.SetCurrentValue(Setting.PHystUpper2, valueLines["Physt. upper 2"]);
					TxSettingHelper.SetCurrentValue(Setting.PHystLower2, valueLines["Physt. lower 2"]);
					TxSettingHelper.SetCurrentValue(Setting.BatteryCutoff, valueLines["10 x Vbat cutoff"]);
					TxSettingHelper.SetCurrentValue(Setting.ModIndexLimit, valueLines["Mod. index lim"]);
					TxSettingHelper.SetCurrentValue(Setting.DCOFrequency, valueLines["DCO frequency MHz"]);
					TxSettingHelper.SetCurrentValue(Setting.OnCycles2, valueLines["rate 2 on time (cycles)"]);
					TxSettingHelper.SetCurrentValue(Setting.OffTime2, valueLines["rate 2 off time (1/10ths of seconds)"]);
					// The replies to the 5 and 4 commands are not parsed. Only the reply to 3,
					// sent between them, supplies the three CB0 flags.
					SendLegacySerialData(5, 0);
					valueLines = GetValueLines(SendLegacySerialData(3, 0));
					TxSettingHelper.SetCurrentValue(Setting.LogEnable, valueLines["CB0.5 Log data"]);
					TxSettingHelper.SetCurrentValue(Setting.RegulationType, valueLines["CB0.6 Regulation (I = 0, P = 1)"]);
					TxSettingHelper.SetCurrentValue(Setting.CellType, valueLines["CB0.7 Li cells (Alk = 0)"]);         
					SendLegacySerialData(4, 0);
                    // Runs for rate 1 and rate 2 only after every current value above has been
                    // stored, and is skipped if an earlier step throws.
                    TxSettingHelper.SetPulseLengthAndRate(1);
                    TxSettingHelper.SetPulseLengthAndRate(2);
				}
				catch (Exception)
				{
					OnSerialError(new StringEventArgs("Getting Settings Failed"));
					output = false;
				}
			});
			return output;
		}

		public async Task<bool> SaveTxSettingsAsync()
        {
			bool output = true;
			await Task.Run(() =>
			{
                // These copies sit outside the try, so an exception here does not raise
                // OnSerialError; it surfaces from the awaited task instead.
                TxSettingHelper.SetCurrentValue(Setting.PulseLength1, TxSettingHelper.GetIntValue(Setting.PulseLength1));
                TxSettingHelper.SetCurrentValue(Setting.PulseRate1, TxSettingHelper.GetIntValue(Setting.PulseRate1));
                TxSettingHelper.SetCurrentValue(Setting.PulseLength2, TxSettingHelper.GetIntValue(Setting.PulseLength2));
                TxSettingHelper.SetCurrentValue(Setting.PulseRate2, TxSettingHelper.GetIntValue(Setting.PulseRate2));

				try
				{
					foreach (var keyValuePair in GlobalConfig.ConnectedTx.TxSettings)
					{
						var settingName = keyValuePair.Key;
						var setting = keyValuePair.Value;
						// Only changed settings are sent, in dictionary order. A setting is marked
						// applied only after all of its commands have gone out, so a failure
						// partway leaves it and every later changed setting still marked as
						// changed.
						if (TxSettingHelper.WasChanged(settingName))
						{
							SendNewSettingValue(setting.IntValue, setting.LegacySerialCommands);
							setting.IntCurrentValue = setting.IntValue;
						}
					}
				}
				catch (Exception)
				{
					OnSerialError(new StringEventArgs("Saving Settings Failed"));
					output = false;
				}
			});
			return output;
		}

		public async Task<bool> DisconnectTxAsync()
        {
			await Task.Run(() =>
			{	
				// Sends only the first command of the Disconnect setting. Exceptions are not
				// caught here, and true is returned whatever the reply.
				SendLegacySerialData(TxSettingHelper.GetSetting(Setting.Disconnect).LegacySerialCommands[0], 50);
			});
			return true;
		}

		public async Task<string> ReadVBatAsync()
        {
			string batReading = "";
			string data = "";
			await Task.Run(() =>
			{
				try
				{
					// Each entry other than "value" is sent, and its reply is kept in data. The
					// "value" marker copies the latest reply into batReading. With ["A", "B",
					// "value"] the result is the reply to "B"; with no marker the result stays
					// empty.
					foreach (var txString in TxSettingHelper.GetSetting(Setting.ReadVBat).LegacySerialCommands)
					{
						if(txString != "value")
						{
							data = SendLegacySerialData(txString, 50);
						}
						else
						{
							batReading = data;
						}
					}
				}
				catch (Exception)
				{
					OnSerialError(new StringEventArgs("Getting VBat Failed"));
				}
				try
				{
					// Replace removes every occurrence, so a reply of "10\n3.6\n\n>" becomes
					// "3.6".
					batReading = batReading.Replace("10\n", "");
					batReading = batReading.Replace("\n\n>", "");
				}
				catch
				{
					batReading = "Error";
				}
			});
			return batReading;
		}

		
	}
}
