/*
 * Gives typed, read-only access to the ResourceIn strings embedded in this assembly. One
 * ResourceManager is created on first use and then shared. Every string property asks it for the
 * key equal to its own name, under the current Culture.
 */
using System.Globalization;
using System.Resources;

namespace MelveTec.EgovInterface
{
    /// <summary>The texts of the workflow interface (hand-over directions and its messages), from ResourceIn.resx.</summary>
    internal class ResourceIn
    {
        /// <summary>
        /// Null until ResourceManager is first read.
        /// </summary>
        private static ResourceManager s_manager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The base name must match the embedded resource's full name, and the lookup
                // searches the assembly that holds this class.
                if (s_manager == null) s_manager = new ResourceManager("MelveTec.EgovInterface.ResourceIn", typeof(ResourceIn).Assembly);
                return s_manager;
            }
        }

        /// <summary>
        /// While this is null, ResourceManager looks strings up by the thread's current UI culture.
        /// Setting it forces one culture for all these properties.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each key is looked up by its exact name, so names such as HandOverRetrunAllcate must
        /// keep the spelling used in the resource file. A key missing from that file gives null.
        /// </summary>
        internal static string CannotArchiveByInGroup { get { return ResourceManager.GetString("CannotArchiveByInGroup", Culture); } }
        internal static string CaseNotDone { get { return ResourceManager.GetString("CaseNotDone", Culture); } }
        internal static string FlowNoValidVersion { get { return ResourceManager.GetString("FlowNoValidVersion", Culture); } }
        internal static string HandOverAllocate { get { return ResourceManager.GetString("HandOverAllocate", Culture); } }
        internal static string HandOverBack { get { return ResourceManager.GetString("HandOverBack", Culture); } }
        internal static string HandOverEndWindow { get { return ResourceManager.GetString("HandOverEndWindow", Culture); } }
        internal static string HandOverForward { get { return ResourceManager.GetString("HandOverForward", Culture); } }
        internal static string HandOverLocal { get { return ResourceManager.GetString("HandOverLocal", Culture); } }
        internal static string HandOverRetrunAllcate { get { return ResourceManager.GetString("HandOverRetrunAllcate", Culture); } }
        internal static string HandOverReturnMotherFlow { get { return ResourceManager.GetString("HandOverReturnMotherFlow", Culture); } }
        internal static string HandOverReturnToWin { get { return ResourceManager.GetString("HandOverReturnToWin", Culture); } }
        internal static string HandOverStartSubFlow { get { return ResourceManager.GetString("HandOverStartSubFlow", Culture); } }
        /// <summary>
        /// The HandoverDirection keys are separate from the HandOver keys and carry their own
        /// texts, even where the suffixes match.
        /// </summary>
        internal static string HandoverDirectionAllocate { get { return ResourceManager.GetString("HandoverDirectionAllocate", Culture); } }
        internal static string HandoverDirectionBack { get { return ResourceManager.GetString("HandoverDirectionBack", Culture); } }
        internal static string HandoverDirectionBackToAllocate { get { return ResourceManager.GetString("HandoverDirectionBackToAllocate", Culture); } }
        internal static string HandoverDirectionDrawBack { get { return ResourceManager.GetString("HandoverDirectionDrawBack", Culture); } }
        internal static string HandoverDirectionForward { get { return ResourceManager.GetString("HandoverDirectionForward", Culture); } }
        internal static string HandoverDirectionLocal { get { return ResourceManager.GetString("HandoverDirectionLocal", Culture); } }
        internal static string HandoverDirectionReturnToWin { get { return ResourceManager.GetString("HandoverDirectionReturnToWin", Culture); } }
        internal static string NoAuthorizationWithSupervise { get { return ResourceManager.GetString("NoAuthorizationWithSupervise", Culture); } }
        internal static string NoFindFlowCodeInPage { get { return ResourceManager.GetString("NoFindFlowCodeInPage", Culture); } }
    }
}
