/*
 * Lists the operations that can be requested on a hardware tree, including removing, renaming,
 * copying or pasting a configuration, reloading serial or Ethernet views, selecting an element,
 * and returning to the root.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using JaldeMex.Automation.SoMachineBasic.UI.Presenters.Common;
using JaldeMex.Automation.SoMachineBasic.Entities;
using Diag = System.Diagnostics;

namespace JaldeMex.Automation.SoMachineBasic.UI.Presenters.Events.HardwareTree
{
    public enum RequestedCommand
    {
        Remove,        
        Rename,
        EndRename,
        CopyConfiguration,
        PasteConfiguration,
        ReloadSerialLineTreeView,
        ReloadEthernetLineTreeView,
        SelectElement,
        BackToRoot
    } 
}
