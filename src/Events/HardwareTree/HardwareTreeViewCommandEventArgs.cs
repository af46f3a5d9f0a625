/*
 * Carries a hardware tree command request as an event payload: the command is required, while the
 * entity and the serial line IO scanner device default to null, so subscribers must check them
 * before use.
 */
using System;
using JaldeMex.Automation.SoMachineBasic.Entities;
using JaldeMex.Automation.SoMachineBasic.Entities.PLCObjects.SerialLine;

namespace JaldeMex.Automation.SoMachineBasic.UI.Presenters.Events.HardwareTree
{

    /// <summary>
    ///     This class represents event parameters on the HardwareTreeViewCommand event.
    /// </summary> 
    public class HardwareTreeViewCommandEventArgs : EventArgs
    {
        private readonly RequestedCommand _requestedCommand;

        /// <summary>
        /// SelectedEntity returns whatever was passed as serialLineEntity, so both names refer to
        /// one field.
        /// </summary>
        public BaseEntity SelectedEntity
        {
            get { return _serialLineEntity; }
        }

        public SerialLineIoScannerDeviceEntity SelectedElement
        {
            get { return _selectedElement; }
        }

        private readonly BaseEntity _serialLineEntity;
        private readonly SerialLineIoScannerDeviceEntity _selectedElement;

        public RequestedCommand RequestedCommand
        {
            get { return _requestedCommand; }
        }

        public HardwareTreeViewCommandEventArgs(RequestedCommand requestedCommand, BaseEntity serialLineEntity = null,
            SerialLineIoScannerDeviceEntity selectedElement = null)
        {
            // All fields are readonly and set only here, so a published instance cannot change
            // under its subscribers.
            _requestedCommand = requestedCommand;
            _serialLineEntity = serialLineEntity;
            _selectedElement = selectedElement;
        }
    }
}
