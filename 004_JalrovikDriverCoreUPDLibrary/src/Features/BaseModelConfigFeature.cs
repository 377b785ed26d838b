using Jalrovik.Driver.Core.Types;
using Jalrovik.Driver.Core.UPDLibrary.GPD;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Jalrovik.Driver.Core.UPDLibrary.Features
{
	internal abstract class BaseModelConfigFeature : BaseModelFeature
	{
		/// <summary>
		/// QueuePropertyBag
		/// </summary>
		protected IPrinterPropertyBag _QueuePropertyBag { get; private set; }
		/// <summary>
		/// GpdData
		/// </summary>
		protected GpdData _GpdData { get; private set; }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="dpb">DriverPropertyBag</param>
		/// <param name="qpb">QueuePropertyBag</param>
		/// <param name="gpd">GpdData</param>
		protected BaseModelConfigFeature(IPrinterPropertyBag dpb, IPrinterPropertyBag qpb, GpdData gpd)
			: base(dpb)
		{
			// The flag properties tolerate a null queue bag, but EvalCondition and the bin checks
			// use _QueuePropertyBag and _GpdData without a null check.
			_QueuePropertyBag = qpb;
			_GpdData = gpd;
		}

		/// <summary>
		/// RAM disk installation status
		/// </summary>
		protected bool IsRAMDiskInstalled
		{
			get
			{
				try
				{
					// The match is exact and case-sensitive, so "true" counts as not installed. A
					// null bag yields null, which is not "True".
					return _QueuePropertyBag?.GetString("Config:RAMDisk") == "True";
				}
				catch (Exception)
				{
					//nop
					return false;
				}
			}
		}

		/// <summary>
		/// HDD installation status
		/// </summary>
		protected bool IsHardDiskInstalled
		{
			get
			{
				try
				{
					return _QueuePropertyBag?.GetString("Config:HardDisk") == "True";
				}
				catch (Exception)
				{
					//nop
					return false;
				}
			}
		}

		/// <summary>
		/// SSD installation status
		/// </summary>
		protected bool IsPrinterSSDInstalled
		{
			get
			{
				try
				{
					return _QueuePropertyBag?.GetString("Config:PrinterSSD") == "True";
				}
				catch (Exception)
				{
					//nop
					return false;
				}
			}
		}

		/// <summary>
		/// SD card installation status
		/// </summary>
		protected bool IsPrinterSDCardInstalled
		{
			get
			{
				try
				{
					return _QueuePropertyBag?.GetString("Config:PrinterSDCard") == "True";
				}
				catch (Exception)
				{
					//nop
					return false;
				}
			}
		}

		/// <summary>
		/// RAMDisk standard flag
		/// </summary>
		protected bool IsRAMDiskStandard => _DriverPropertyBag?.GetBool("RAMDiskStandard") ?? false;

		/// <summary>
		/// HDD standard flag
		/// </summary>
		protected bool IsHardDiskStandard => _DriverPropertyBag?.GetBool("HardDiskStandard") ?? false;

		/// <summary>
		/// HDD availability flag
		/// </summary>
		protected bool IsHardDiskSupport => _DriverPropertyBag?.GetBool("HardDiskSupport") ?? false;

		/// <summary>
		/// Status flag for storage method 2019
		/// </summary>
		protected bool IsNewEMPS => _DriverPropertyBag?.GetBool("NewEMPS") ?? false;

		/// <summary>
		/// User Box availability flag
		/// </summary>
		protected bool IsUserBoxSupport => _DriverPropertyBag?.GetBool("SupportUserBox") ?? false;

		/// <summary>
		/// JOB logon availability flag
		/// </summary>
		protected bool IsJOBSupport => _DriverPropertyBag?.GetBool("JOBSupport") ?? false;

		/// <summary>
		/// JOB preservation availability flag
		/// </summary>
		protected bool IsJOBRetentionSupport => _DriverPropertyBag?.GetBool("JOBRetentionSupport") ?? false;

		/// <summary>
		/// JOB Alphanumeric Flag
		/// </summary>
		protected bool IsJobStorageAccessCodeNumericOnly
		{
			get
			{
				try
				{
					// Numeric-only is the inverse of the alphanumeric flag. A null bag or a
					// missing value gives !false, so numeric-only, while an exception gives false.
					return !(_DriverPropertyBag?.GetBool("JobStorageAlphaNumeric") ?? false);
				}
				catch (Exception)
				{
					//nop
					return false;
				}
			}
		}

		/// <summary>
		/// Folding unit installation flag
		/// </summary>
		protected bool IsFoldingUnitInstalled
		{
			get
			{
				// The queue value is ignored unless the model supports bi-fold or tri-fold.
				if (IsSupportBiFold || IsSupportTriFold)
				{
					return _QueuePropertyBag?.GetString("Config:FoldingUnit") == "True";
				}

				return false;
			}
		}

		/// <summary>
		///Z-folding unit installation flag
		/// </summary>
		protected bool IsZFoldUnitInstalled
		{
			get
			{
				// The queue value is ignored unless the model supports Z-fold or half Z-fold.
				if (IsSupportZFold || IsSupportHalfZFold)
				{
					return _QueuePropertyBag?.GetString("Config:ZFoldUnit") == "True";
				}

				return false;
			}
		}

		/// <summary>
		/// 2-hole punch installation flag
		/// </summary>
		protected bool IsConfiguredFor2HolePunch
		{
			get
			{
				// The combined 2/3 and 2/4 units also punch two holes, so any of the three units
				// enables 2-hole.
				if (IsSupportPunch &&
					(_QueuePropertyBag?.GetString("Config:Punch2Unit") == "True" ||
					_QueuePropertyBag?.GetString("Config:Punch23Unit") == "True" ||
					_QueuePropertyBag?.GetString("Config:Punch24Unit") == "True"))
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// 3 hole punch installation flag
		/// </summary>
		protected bool IsConfiguredFor3HolePunch
		{
			get
			{
				// Only the combined 2/3 unit provides 3 holes.
				if (IsSupportPunch &&
					_QueuePropertyBag?.GetString("Config:Punch23Unit") == "True")
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// 4 hole punch installation flag
		/// </summary>
		protected bool IsConfiguredFor4HolePunch
		{
			get
			{
				// Only the combined 2/4 unit provides 4 holes.
				if (IsSupportPunch &&
					_QueuePropertyBag?.GetString("Config:Punch24Unit") == "True")
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Flag to resterilize sort rotation when collating (Combination of HDD / RAM Disk)
		/// </summary>
		protected bool IsConfiguredForRotateCollate =>
			IsRAMDiskStandard ||
			IsHardDiskStandard ||
			IsRAMDiskInstalled ||
			IsHardDiskInstalled ||
			IsPrinterSSDInstalled ||
			IsPrinterSDCardInstalled;


		/// <summary>
		/// Offset Setting Permission Flag
		/// </summary>
		protected bool IsConfiguredForOffset
		{
			get
			{
				foreach (var outputBin in MdsOutputBins)
				{
					// OutputBinMap is indexed by ValueID and MdsFinishers by Finisher. One
					// installed bin whose finisher supports offset is enough.
					if (IsOutputBinInstalled(OutputBinMap[(int)outputBin.ValueID]) && MdsFinishers[(int)outputBin.Finisher].bOffset)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Staple setup permission flag
		/// </summary>
		protected bool IsConfiguredForStaple
		{
			get
			{
				foreach (var outputBin in MdsOutputBins)
				{
					if (IsOutputBinInstalled(OutputBinMap[(int)outputBin.ValueID]) && MdsFinishers[(int)outputBin.Finisher].bStaple)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Setting permission flag for saddle stitch
		/// </summary>
		protected bool IsConfiguredForSaddleStitch
		{
			get
			{
				foreach (var outputBin in MdsOutputBins)
				{
					// The same finisher must report both stapling and booklet stitching.
					if (IsOutputBinInstalled(OutputBinMap[(int)outputBin.ValueID]) && MdsFinishers[(int)outputBin.Finisher].bStaple && MdsFinishers[(int)outputBin.Finisher].bBookletStitch)
					{
						return true;
					}
				}
				return false;
			}
		}

		// Verification that there are no combinations satisfying the installed options
		protected bool IsOutputBinInstalled(string optionName)
		{
			// A bin counts as installed when none of its constraint combinations matches the
			// current configuration. A bin with no constraint entries at all therefore counts as
			// installed.
			return !EvalCondition(_GpdData.DeviceConstraintCombinations.Where(x => x.Feature == "JobOutputBin" && x.Option == optionName).Select(x => x.ConstraintCombination));
		}

		protected bool IsInputBinInstalled(string optionName)
		{
			return !EvalCondition(_GpdData.DeviceConstraintCombinations.Where(x => x.Feature == "PageInputBin" && x.Option == optionName).Select(x => x.ConstraintCombination));
		}

		/// <summary>
		/// Within one combination every property must equal the queue's "Config:" value (AND), and
		/// any one fully matching combination is enough (OR). An empty sequence gives false, and an
		/// empty inner list gives true. The queue bag must be non-null here, and exceptions from
		/// GetString reach the caller.
		/// </summary>
		protected bool EvalCondition(IEnumerable<List<GpdPrinterProperty>> condition)
		{
			var ret = false;

			foreach (var con in condition)
			{
				var item = true;
				foreach (var prop in con)
				{
					if (_QueuePropertyBag.GetString($"Config:{prop.Property}") != prop.Option)
					{
						item = false;
					}
				}

				if (item) 
				{
					ret = true;
					// Later combinations cannot change the result once one matches.
					break;
				}
			}

			return ret;
		}

		/// <summary>
		/// Chinese red seal installation flag
		/// </summary>
		public bool IsChinaRedInstalled
		{
			get
			{
				try
				{
					return _QueuePropertyBag?.GetBool("ChinaRedInstalled") ?? false;
				}
				catch (Exception)
				{
					//nop
					return false;
				}
			}
		}

		/// <summary>
		/// BWMode Lock Application Support Flag
		/// </summary>
		public bool IsLockBWModeAppSupport
		{
			get
			{
				try
				{
					// Both values must be exactly true, and a null bag on either side gives false.
					return _QueuePropertyBag?.GetBool("LockBWMode") == true && _DriverPropertyBag?.GetBool("ColorPrinter") == true;
				}
				catch (Exception)
				{
					//nop
					return false;
				}
			}
		}

		/// <summary>
		/// Duplex Lock Status
		/// </summary>
		public bool IsLockDuplex
		{
			get
			{
				try
				{
					return _QueuePropertyBag?.GetBool("LockDuplex") ?? false;
				}
				catch (Exception)
				{
					//nop
					return false;
				}
			}
		}
	}
}
