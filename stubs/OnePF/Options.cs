// Stand-in for the OpenIAB plugin (OnePF.Options and its enums): the settings of a billing
// connection, as the project fills them.
using System.Collections.Generic;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_ONLY_KNOWN }

    public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

    public class Options
    {
        public int discoveryTimeoutMs;
        public int checkInventoryTimeoutMs;
        public OptionsVerifyMode verifyMode;
        public SearchStrategy storeSearchStrategy;
        public string[] availableStoreNames;
        public string[] prefferedStoreNames;
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }
}
