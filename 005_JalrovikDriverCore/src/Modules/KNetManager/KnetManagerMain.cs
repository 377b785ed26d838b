/*
 * Loads printing policies from a policy-management client into a typed dictionary. Initialize
 * connects the client, LoadPolicies reads a fixed list of policy names, and Destroy releases the
 * client. Each name passes through two tables, name to Policies value and Policies value to
 * converter. The converter then adds the parsed value to KNetPolicies: OnOffEnum for on/off
 * policies, NupEnum for pages per sheet, and plain strings for the rest.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Jalrovik.Driver.Core.InterfaceLibrary;

namespace Jalrovik.Driver.Core.Modules.KNetManager
{
    public class KNetManagerMain
    {
        protected IPMClient pmClient = null;

        /// <summary>
        /// LoadPolicies requests only these names. The user-info, username, page-count/BW and
        /// quick-print-tab entries in the maps below are absent from this list.
        /// </summary>
        protected List<string> policyListToLoad = new List<string>()
            { 
                "DriverAccess.PasswordToken",
                "JE.MonoPrint",
                "JE.FullColorPrint",
                "DR.EcoPrintRestriction",
                "DR.DuplexRestriction",
                "DR.MultiplePagePerSheetRestriction",
                "DR.SetA3ToA4Printing",
                "Credit_accounting",
                "Credit_remaining",
                "Credit_minimum",
                "Quota_accounting",
                "Quota_quotas",
                "Monitored_value_totalpages",
                "Operation_totalpages",
                "Disable_Operation_TotalPages",
                "Monitored_value_color",
                "Operation_colorpages",
                "Disable_Operation_Color"
            };

        /// <summary>
        /// A name missing from this map is skipped by LoadPolicies.
        /// </summary>
        protected Dictionary<string, Policies> policyStringToEnumDictionary = new Dictionary<string, Policies>()
            {
                { "UserInfo.AccountId", Policies.UserInfoAccountID},
                { "UserInfo.Email", Policies.UserInfoEmail},
                { "UserInfo.FullName", Policies.UserInfoFullName} ,
                { "UserInfo.Login", Policies.UserInfoLogin }   ,

                { "DriverAccess.Username", Policies.DriverAccessUserName} ,
                { "DriverAccess.PasswordToken", Policies.DriverAccessPasswordToken},
                { "JE.MonoPrint", Policies.JEMonoPrint},
                { "JE.FullColorPrint", Policies.JEFullColorPrint },

                { "DR.EcoPrintRestriction", Policies.DREcoPrintRestriction},
                { "DR.DuplexRestriction", Policies.DRDuplexRestriction},
                { "DR.SetA3ToA4Printing", Policies.DRSetA3ToA4Printing},
                { "DR.SetNumberOfPagesAndBWPrinting", Policies.DRSetNumberOfPagesAndBWPrinting},
                { "DR.MultiplePagePerSheetRestriction", Policies.DRMultiplePagePerSheetRestriction},
                { "DR.LockQuickPrintTabRestriction", Policies.DRLockQuickPrintTabRestriction},

                { "Credit_accounting", Policies.CreditAccounting},
                { "Credit_remaining", Policies.CreditRemaining },
                { "Credit_minimum", Policies.CreditMinimum},

                { "Quota_accounting", Policies.QuotaAccounting},
                { "Quota_quotas", Policies.QuotaQuotas},
                    
                { "Operation_totalpages", Policies.OperationTotalPages},
                { "Monitored_value_totalpages", Policies.MonitoredValueTotalPages},
                { "Disable_Operation_TotalPages", Policies.DisableOperationTotalPages},
                { "Monitored_value_color", Policies.MonitoredValueColor },
                { "Operation_colorpages", Policies.OperationColorPages},
                { "Disable_Operation_Color", Policies.DisableOperationColor }             
            };

        /// <summary>
        /// Picks the converter for each policy. Most values are stored as strings, on/off flags
        /// become OnOffEnum, and the multiple-pages-per-sheet restriction becomes NupEnum.
        /// </summary>
        protected Dictionary<Policies, Action<Dictionary<Policies, object>, Policies, string>> actionDictionary
                           = new Dictionary<Policies, Action<Dictionary<Policies, object>, Policies, string>>()
            { 
                { Policies.UserInfoAccountID, AddPolicyStringType},
                { Policies.UserInfoEmail, AddPolicyStringType},
                { Policies.UserInfoFullName, AddPolicyStringType} ,
                { Policies.UserInfoLogin, AddPolicyStringType  }   ,

                { Policies.DriverAccessUserName, AddPolicyStringType } ,
                { Policies.DriverAccessPasswordToken, AddPolicyStringType},
                { Policies.JEMonoPrint, AddPolicyOnOffType},
                { Policies.JEFullColorPrint, AddPolicyOnOffType },

                { Policies.DREcoPrintRestriction, AddPolicyOnOffType},
                { Policies.DRDuplexRestriction, AddPolicyOnOffType},
                { Policies.DRSetA3ToA4Printing, AddPolicyOnOffType},
                { Policies.DRSetNumberOfPagesAndBWPrinting, AddPolicyOnOffType},
                { Policies.DRMultiplePagePerSheetRestriction, AddPolicyMultiplePagePerSheet},
                { Policies.DRLockQuickPrintTabRestriction, AddPolicyOnOffType},

                { Policies.CreditAccounting, AddPolicyOnOffType},
                { Policies.CreditRemaining, AddPolicyStringType },
                { Policies.CreditMinimum, AddPolicyStringType},

                { Policies.QuotaAccounting, AddPolicyOnOffType},
                { Policies.QuotaQuotas, AddPolicyStringType},
                    
                { Policies.OperationTotalPages, AddPolicyStringType},
                { Policies.MonitoredValueTotalPages, AddPolicyStringType},
                { Policies.DisableOperationTotalPages, AddPolicyStringType},
                { Policies.MonitoredValueColor, AddPolicyStringType },
                { Policies.OperationColorPages, AddPolicyStringType},
                { Policies.DisableOperationColor, AddPolicyStringType }
            };

        public KNetManagerMain(IPMClient pmClient)
        {
            this.pmClient = pmClient;
            KNetPolicies = new Dictionary<Policies, object>();
        }

        public Dictionary<Policies, object> KNetPolicies { get; private set; }

        public PMCLIENT_Result Initialize(string serverName, string portNumber,
                                            string userName, string password, bool isWindowsAuth, bool forceInit = false)
        {
            // The async client call runs on the thread pool while the caller blocks for up to 4000
            // ms. The method returns whatever ret holds when the wait ends, which is
            // PMCLIENT_RESULT_ERROR if the call has not finished. A fault raised within the wait
            // surfaces as an AggregateException.
            PMCLIENT_Result ret = PMCLIENT_Result.PMCLIENT_RESULT_ERROR;

            if (pmClient != null)
            {
                Task task = Task.Run(async () =>
                {
                    ret = await pmClient.Initialize(serverName, portNumber, userName, password, isWindowsAuth, forceInit);
                });

                bool taskCompleted = task.Wait(4000);
            }
            else
            {
                ret = PMCLIENT_Result.PMCLIENT_RESULT_INVALID_HANDLE;
            }
            return ret;
        }


        public ErrStatus LoadPolicies()
        {
            // Values are stored with Dictionary.Add and KNetPolicies is not cleared here, so
            // calling this twice on one instance throws ArgumentException at the first repeated
            // key. pmClient must be non-null. Returns STATUS_OK whenever the method completes.
            foreach (var policyToLoad in policyListToLoad)
            {
                var policyValue = pmClient.Get(policyToLoad);

                if (policyStringToEnumDictionary.ContainsKey(policyToLoad))
                {
                    Policies policyEnum = policyStringToEnumDictionary[policyToLoad];

                    if (actionDictionary.ContainsKey(policyEnum))
                    {
                        actionDictionary[policyEnum](KNetPolicies, policyStringToEnumDictionary[policyToLoad], policyValue);
                    }
                }

            }
            return ErrStatus.STATUS_OK;
        }

        public void Destroy()
        {
            if (pmClient != null)
            {
                pmClient.Destroy();
            }
        }

        /// <summary>
        /// Stores the client's string unchanged.
        /// </summary>
        protected static void AddPolicyStringType (Dictionary<Policies, object> dict, Policies policy, string value)
        {
            dict.Add(policy, value);
        }

        protected static void AddPolicyOnOffType(Dictionary<Policies, object> dict, Policies policy, string value)
        {
            // Only "ON" or "PV.On", compared case-insensitively in the current culture, give On.
            // Anything else gives Off, including null, which String.Compare orders before every
            // string.
            OnOffEnum policyValueEnum = OnOffEnum.Off;
            if (String.Compare(value, "ON" ,
                                      StringComparison.CurrentCultureIgnoreCase) == 0||
                String.Compare(value, "PV.On" ,
                                      StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                policyValueEnum = OnOffEnum.On;
            }

            dict.Add(policy, policyValueEnum);
        }

        protected static Dictionary<string, NupEnum> NupEnumDictionary = new Dictionary<string, NupEnum>()
        {
           { "PV.Off", NupEnum.Off},
           { "PV.2.Pages", NupEnum.Nup_2},
           { "PV.4.Pages", NupEnum.Nup_4},
           { "PV.6.Pages", NupEnum.Nup_6},
           { "PV.9.Pages", NupEnum.Nup_9},
           { "PV.12.Pages", NupEnum.Nup_12},
           { "PV.16.Pages", NupEnum.Nup_16},
           { "PV.25.Pages", NupEnum.Nup_25}
        };

        protected static void AddPolicyMultiplePagePerSheet(Dictionary<Policies, object> dict, Policies policy, string value)
        {
            NupEnum policyValueEnum;
            // A null or unlisted value falls back to Off; for example "PV.4.Pages" gives Nup_4 and
            // "PV.3.Pages" gives Off. The dictionary lookup is case-sensitive.
            if (value == null || !NupEnumDictionary.TryGetValue(value, out policyValueEnum))
            {
                policyValueEnum = NupEnum.Off;
            }

            dict.Add(policy, policyValueEnum);
        }
    }
}
