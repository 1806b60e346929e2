using System.Collections.Generic;
using System.Windows.Forms;
using CANLib;
using ConfXMLFileDef;

namespace CanCommon
{
    /// <summary>
    /// A view asks for signals to be copied into targetList from the other views.
    /// </summary>
    public delegate void CopySignalsDelegate(object sender, List<DBCSignal> targetList);
    /// <summary>
    /// The signal dialog asks its view for signals to be copied into targetList.
    /// </summary>
    public delegate void CopySignalsDataDelegate(List<DBCSignal> targetList);
    /// <summary>
    /// A view asks the devices to report their controller state.
    /// </summary>
    public delegate void RequireChipStateDelegate();
    /// <summary>
    /// Gives a view the list of all views.
    /// </summary>
    public delegate List<ICANDataGUIInterface> ControlListDelegate();

    /// <summary>
    /// Counts of the frames the program has handled, shared with the views.
    /// </summary>
    public class StatisticCounter
    {
    }

    /// <summary>
    /// What the main window calls on every view (trace, data, graph, send, node scanner) and the
    /// events it handles for them.
    /// </summary>
    public interface ICANDataGUIInterface
    {
        event NewCanMsgDelegate NewCanFrameToSendEvent;
        event CopySignalsDelegate NewCopySignalsEvent;
        event RequireChipStateDelegate RequireChipStateEvent;

        /// <summary>
        /// Every frame received or sent; called on the device's thread.
        /// </summary>
        void SendCANFrame(CanMessageData msg);
        void SendCANBusStatistic(CanBusStatisticInfo info);
        ToolStripMenuItem GetMainMenuItem();
        void SetMenuItemVisible(bool visible);
        void SetCtrlOnOffBusState(bool onBus);
        void SetAvailableChannels(string[] channels);
        void SetPause(bool pause);
        void SetFDFormatindicator(bool[] fdChannels);
        void GetControlConfigurationToSave(ref cantrace_config config);
        void SetLoadedConfigurationToControl(ref cantrace_config config);
        bool IsContainingDBCSignalList();
        List<DBCSignal> GetDBCSignalList();
        void SetDBCSignalList(List<DBCSignal> signals);
        string GetStatusBarInfo();
        void SetCounter(StatisticCounter counter);
        void RefreshControlData();
        void ClearData();
        void SetControlListHandle(ControlListDelegate controlList);
        /// <summary>
        /// 10 or 16.
        /// </summary>
        void SetNumberBase(int numberBase);
        string getName();
        void KillAllSendingThreads();
    }
}
