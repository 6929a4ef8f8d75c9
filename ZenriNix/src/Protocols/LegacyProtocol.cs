/*
 * Talks to a transmitter through line-based serial commands. Each public method runs blocking
 * SendLegacySerialData calls inside Task.Run and stores what it learns through TxSettingHelper.
 * Parsed replies are indexed by exact label text, so any label that is absent from a reply turns
 * the whole call into a false result through the catch and OnSerialError. Saving sends only the
 * settings TxSettingHelper reports as changed, then copies IntValue into IntCurrentValue for each
 * one.
 */
using ZenriNix.Helpers.TxSettingHelp;
using ZenriNix.Interfaces;
using HelperLibrary.EventArg;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace  ZenriNix.Protocols
{
	public class LegacyProtocol : Protocol, IProtocol
	{
		
        /// <summary>
        /// Sends each list entry in turn, substituting the decimal text of newValue wherever the
        /// entry is exactly "value". For example, ["A", "value", "B"] with 7 sends "A", then "7",
        /// then "B". Replies are ignored.
        /// </summary>
        private void SendNewSettingValue(int newValue, string[] legacySerialCommands )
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
			await Task.Run(() =>
			{
				// Waits 50 ms on the worker thread before the first command is sent.
				Thread.Sleep(50);
				try
				{
					var valueLines = GetValueLines(SendLegacySerialData("ab24", 0));
					TxSettingHelper.SetCurrentValue(Setting.ModelNo, valueLines["Variant"]);
					// This label is matched with a lower-case "version"; a reply that uses other
					// casing fails the lookup and the handshake returns false.
					TxSettingHelper.SetCurrentValue(Setting.FirmwareVersion, valueLines["Firmware version"]);					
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
					// The first reply fills the main settings block. If one label is missing, the
					// settings stored before it stay updated and the rest keep their old values.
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
					// The 5 and 4 commands are sent only for their effect on the exchange. Their
					// replies are dropped, and only the reply to 3 is parsed for the CB0 flags.
					SendLegacySerialData(5, 0);
					valueLines = GetValueLines(SendLegacySerialData(3, 0));
					TxSettingHelper.SetCurrentValue(Setting.LogEnable, valueLines["CB0.5 Log data"]);
					TxSettingHelper.SetCurrentValue(Setting.RegulationType, valueLines["CB0.6 Regulation (I = 0, P = 1)"]);
					TxSettingHelper.SetCurrentValue(Setting.CellType, valueLines["CB0.7 Li cells (Alk = 0)"]);
					SendLegacySerialData(4, 0);
                    // Called for rate 1 only, once all current values above are in place.
                    TxSettingHelper.SetPulseLengthAndRate(1);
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
                // These two copies run before the try, so an exception here escapes the task
                // instead of becoming OnSerialError.
                TxSettingHelper.SetCurrentValue(Setting.PulseLength1, TxSettingHelper.GetIntValue(Setting.PulseLength1));
                TxSettingHelper.SetCurrentValue(Setting.PulseRate1, TxSettingHelper.GetIntValue(Setting.PulseRate1));

				try
				{
					foreach (var keyValuePair in GlobalConfig.ConnectedTx.TxSettings)
					{
						var settingName = keyValuePair.Key;
						var setting = keyValuePair.Value;
						// A changed setting is marked applied only after its commands are sent. If
						// an exception occurs, that setting and any later ones stay changed, and
						// the method returns false.
						if (TxSettingHelper.WasChanged(settingName))
						{
                            SendNewSettingValue( setting.IntValue, setting.LegacySerialCommands);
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
				// Sends just the first Disconnect command. Nothing here is caught, and the method
				// reports true whatever the reply was.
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
					// Replies to ordinary entries are held in data, and the "value" entry copies
					// the most recent one into batReading. If the list has no "value" entry, an
					// empty string is returned.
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
					// The method carries on after the error, so a reading captured before the
					// failure is still cleaned and returned.
					OnSerialError(new StringEventArgs("Getting VBat Failed"));
				}
				try
				{
					// Both substrings are removed wherever they occur, so "10\n3.6\n\n>" becomes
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
