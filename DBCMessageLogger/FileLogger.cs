using System;
using System.Collections.Generic;
using System.Globalization;
using CanCommon;
using CANLib;
using ConfXMLFileDef;
using DBCReader;
using NSDataPresenter;

namespace DBCMessageLogger
{
    /// <summary>
    /// Writes frames to a log file opened through LogWrapper, whose handle the logging settings
    /// hold. When the settings use the database and ask for it, a frame that a database knows
    /// gets its message name and its decoded signals as text.
    /// </summary>
    public class FileLogger
    {
        private readonly DataPresenterPhysical _dataPresenter = new DataPresenterPhysical();

        public void LogMessage(CanMessageData message, LoggingSettings settings)
        {
            string messageName = null;
            string signalText = null;

            if (settings.UseDatabase && !message.isErrorFrame && (settings.MessageNamesInClearText || settings.SignalsInClearText))
            {
                CCanMessageObject dbcMessage = DataBasesManager.Instance.GetMessageFromMessageList(message.CanId_32bit, message.SoftwareChannel);

                if (dbcMessage != null && !string.IsNullOrEmpty(dbcMessage.STRMESSAGE))
                {
                    if (settings.MessageNamesInClearText)
                    {
                        messageName = dbcMessage.STRMESSAGE;
                    }

                    if (settings.SignalsInClearText)
                    {
                        signalText = SignalText(dbcMessage, message.CanData);
                    }
                }
            }

            LogWrapper.LogWrapper.CML_WriteMessage(settings.Handle, message.Time, (short)message.SoftwareChannel, (int)message.CanId_32bit,
                message.isExtended, message.IsTx, message.isRemoteFrame, (int)message.Dlc, message.CanData, message.isErrorFrame,
                message.isFDChannel, message.isFDFormatIndicator, message.isBitRateSwitch, message.isFDErrorStateIndicator,
                messageName, signalText);
        }

        /// <summary>
        /// "name=value unit" for each signal the frame carries; a multiplexed signal only when the
        /// frame's multiplexor selects it.
        /// </summary>
        private string SignalText(CCanMessageObject dbcMessage, byte[] data)
        {
            List<string> parts = new List<string>();

            for (int i = 0; i < dbcMessage.getSignalCount(); i++)
            {
                CSignalObject signal = dbcMessage.getSignalObjectIndexAt(i);

                if (signal.isMultiplexed && signal.MultiplexorSignal != null)
                {
                    double multiplexor = Convert.ToDouble(_dataPresenter.GetDataPresentated(signal.MultiplexorSignal, data, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);

                    if (multiplexor != signal.MultiplexorValue)
                    {
                        continue;
                    }
                }

                string value = _dataPresenter.GetDataPresentated(signal, data, CultureInfo.InvariantCulture);
                parts.Add(signal.SignalName + "=" + value + (string.IsNullOrEmpty(signal.strUnit) ? "" : " " + signal.strUnit));
            }

            return string.Join(" ", parts);
        }
    }
}
