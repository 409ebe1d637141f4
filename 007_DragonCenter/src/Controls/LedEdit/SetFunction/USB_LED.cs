/*
 * Drives LED settings through two channels: a byte at offset "F7" written through App.Memory_IO,
 * and the Device property of the second PELRAVEL_Device instance in root\WMI. The IsLED_Status_2
 * setter combines the mode held in IsLED_Light with the requested value to pick the F7 byte, so
 * IsLED_Light must be set first. That byte is cached in currentEC_Value so ResumeS3 can write it
 * again. Each write ends with a devcon rescan.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.Management;
using System.Windows.Forms;

namespace Dragon_Center.Controls.LedEdit.SetFunction
{
	internal class USB_LED
	{
		private static string CurrentDirectory = Application.StartupPath;

		private static int currentEC_Value = 0;

		private static int isLED_Light = 0;

		private static int isLED_Status_2 = 0;

		private static bool isLED_Status = false;

		public static int IsLED_Light
		{
			get
			{
				return isLED_Light;
			}
			set
			{
				isLED_Light = value;
			}
		}

		public static int IsLED_Status_2
		{
			get
			{
				MemoryIO.MemoryAccess memory_IO = App.Memory_IO;
				// Only bit 7 of the first byte read from F7 decides the result; the lower bits are
				// ignored.
				if (new BitArray(memory_IO.Read("F7"))[7])
				{
					return 1;
				}
				return 0;
			}
			set
			{
				isLED_Status_2 = value;
				MemoryIO.MemoryAccess memory_IO = App.Memory_IO;
				int.Parse(memory_IO.Read("F7")[0].ToString(), CultureInfo.InvariantCulture);
				int num = 0;
				// Mode 0 gives 0x81, 0x82 or 0x83 for value 0, 1 or anything else, and mode 1
				// gives 0xC1 to 0xC3 the same way. Mode 2 always gives 0x80, and any other mode
				// leaves 0. For example, mode 1 with value 2 gives 195, written as "C3".
				switch (isLED_Light)
				{
				case 0:
					num = ((value == 0) ? 129 : ((value != 1) ? 131 : 130));
					break;
				case 1:
					num = ((value == 0) ? 193 : ((value != 1) ? 195 : 194));
					break;
				case 2:
					num = 128;
					break;
				}
				currentEC_Value = num;
				string text = Convert.ToString(num, 16).ToUpper();
				memory_IO.Write("F7", text.ToString());
				ScanDevic();
			}
		}

		public static bool IsLED_Status
		{
			get
			{
				int num = 0;
				ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("root\\WMI", "SELECT * FROM PELRAVEL_Device");
				try
				{
					int num2 = 0;
					using (managementObjectSearcher)
					using (ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get())
					foreach (ManagementObject managementObject in managementObjectCollection)
					{
						// Only the second instance returned by the query, at index 1, is read.
						if (num2 == 1)
						{
							num = int.Parse(Convert.ToInt32(managementObject["Device"]).ToString(), CultureInfo.InvariantCulture);
							break;
						}
						num2++;
					}
				}
				catch
				{
				}
				// If the query throws or returns fewer than two instances, num stays 0 and the
				// getter reports false.
				isLED_Status = num >= 128;
				return isLED_Status;
			}
			set
			{
				int num = 0;
				ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("root\\WMI", "SELECT * FROM PELRAVEL_Device");
				try
				{
					int num2 = 0;
					using (managementObjectSearcher)
					using (ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get())
					foreach (ManagementObject managementObject in managementObjectCollection)
					{
						if (num2 == 1)
						{
							num = int.Parse(Convert.ToInt32(managementObject["Device"]).ToString(), CultureInfo.InvariantCulture);
							int num3 = 0;
							isLED_Status = value;
							// Sets or clears only bit 7 and keeps the other bits of Device.
							num3 = (isLED_Status ? (num | 0x80) : (num & 0x7F));
							managementObject.SetPropertyValue("Device", num3);
							managementObject.Put();
							break;
						}
						num2++;
					}
				}
				catch
				{
				}
				// Runs even when the WMI write failed or found no second instance.
				ScanDevic();
			}
		}

		public static void ResumeS3()
		{
			MemoryIO.MemoryAccess memory_IO = App.Memory_IO;
			// Before any write through IsLED_Status_2 this is still 0, so "0" is written.
			string text = Convert.ToString(currentEC_Value, 16).ToUpper();
			memory_IO.Write("F7", text.ToString());
			ScanDevic();
		}

		private static void ScanDevic()
		{
			Process process = new Process();
			process.StartInfo.CreateNoWindow = true;
			process.StartInfo.FileName = CurrentDirectory + "\\devcon.exe";
			process.StartInfo.Arguments = "rescan";
			process.StartInfo.UseShellExecute = false;
			process.StartInfo.RedirectStandardOutput = true;
			process.Start();
			// The process is not waited on; Close only releases this handle and does not stop
			// devcon.
			process.Close();
		}
	}
}
