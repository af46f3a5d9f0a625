using System.Collections.Generic;
using System.Linq;
using JaldeMex.Automation.SoMachineBasic.Common.CommonCore.CopyService;

namespace JaldeMex.Automation.SoMachineBasic.UI.Presenters.Common
{
    /// <summary>
    /// Process-wide registry shared by every caller, since all members are static. A service stays
    /// registered until it is removed explicitly.
    /// </summary>
    public class CopyManager
    {
        /// <summary>
        ///     The copy services.
        /// </summary>
        private static readonly List<ICopyService> CopyServices = new List<ICopyService>();

        /// <summary>
        ///     The lock.
        /// </summary>
        private static readonly object ThisLock = new object();

        /// <summary>
        ///     Gets the copy services that can be pasted.
        /// </summary>
        /// <returns> The List of ICopyService <see cref="IEnumerable" />. </returns>
        public static IEnumerable<ICopyService> AvailableCopyServices()
        {
            // The filtered services are copied into a new list inside the lock, so callers
            // enumerate a snapshot that later Add or Remove calls cannot change. With no matching
            // service the list is empty.
            var result = new List<ICopyService>();
            lock (ThisLock)
            {
                result.AddRange(CopyServices.Where(copyService => copyService.CanCopy()));
            }
            return result;
        }

        /// <summary>
        ///     Gets the cut services that can be cut.
        /// </summary>
        /// <returns> The List of ICopyService <see cref="IEnumerable" />. </returns>
        public static IEnumerable<ICopyService> AvailableCutServices()
        {
            var result = new List<ICopyService>();
            lock (ThisLock)
            {
                result.AddRange(CopyServices.Where(cutService => cutService.CanCut()));
            }
            return result;
        }

        /// <summary>
        ///     Gets the paste services that can be pasted.
        /// </summary>
        /// <returns> The List of ICopyService <see cref="IEnumerable" />. </returns>
        public static IEnumerable<ICopyService> AvailablePasteServices()
        {
            var result = new List<ICopyService>();
            lock (ThisLock)
            {
                // A service qualifies only if it can paste and its own highest paste type equals
                // the highest among all pasteable services. For example, with two pasteable
                // services at different levels, only the higher one is returned.
                result.AddRange(
                    CopyServices.Where(
                        pasteService =>
                        pasteService.CanPaste() && pasteService.GetHighestPasteType == GetHighestPasteType()));
            }
            return result;
        }

        /// <summary>
        ///     Adds the copy service.
        /// </summary>
        /// <param name="copyService">The copy service.</param>
        public static void AddCopyService(ICopyService copyService)
        {
            lock (ThisLock)
            {
                // The same instance can be added twice and will then appear twice in every result.
                CopyServices.Add(copyService);
            }
        }

        /// <summary>
        ///     Removes the copy service.
        /// </summary>
        /// <param name="copyService">The copy service.</param>
        public static void RemoveCopyService(ICopyService copyService)
        {
            lock (ThisLock)
            {
                // List.Remove drops only the first occurrence and does nothing for a service that
                // is not registered.
                CopyServices.Remove(copyService);
            }
        }

        /// <summary>
        ///     Gets the highest type of the copy.
        /// </summary>
        /// <returns> The Copy Type <see cref="CopyType" />. </returns>
        public static CopyType GetHighestCopyType()
        {
            // "Highest" means the largest underlying CopyType value. When no service can copy,
            // None is returned.
            ICopyService copyService;
            lock (ThisLock)
            {
                copyService = CopyServices.Where(c => c.CanCopy()).OrderByDescending(c => c.GetHighestCopyType).
                    FirstOrDefault();
            }
            if (copyService != null)
            {
                return copyService.GetHighestCopyType;
            }

            return CopyType.None;
        }

        /// <summary>
        ///     Gets the highest type of the cut.
        /// </summary>
        /// <returns> The Cut Type <see cref="CopyType" />. </returns>
        public static CopyType GetHighestCutType()
        {
            ICopyService copyService;
            lock (ThisLock)
            {
                copyService = CopyServices.Where(c => c.CanCut()).OrderByDescending(c => c.GetHighestCutType).
                    FirstOrDefault();
            }
            if (copyService != null)
            {
                return copyService.GetHighestCutType;
            }

            return CopyType.None;
        }

        /// <summary>
        ///     Gets the highest type of the paste.
        /// </summary>
        /// <returns> The Paste Type <see cref="CopyType" />. </returns>
        public static CopyType GetHighestPasteType()
        {
            ICopyService copyService;
            lock (ThisLock)
            {
                copyService = CopyServices.Where(c => c.CanPaste()).OrderByDescending(c => c.GetHighestPasteType).
                    FirstOrDefault();
            }
            if (copyService != null)
            {
                return copyService.GetHighestPasteType;
            }

            return CopyType.None;
        }
    }
}
