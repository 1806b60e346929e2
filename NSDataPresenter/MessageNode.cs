/*
 * A tree node for one CAN message that carries its identifier, extended-ID flag, database name,
 * software channel and an ArrayList of its signals beside the displayed text.
 */
using System.Collections;
using System.Windows.Forms;

namespace NSDataPresenter
{
	/// <summary>
	/// Summary description for MessageNode.
	/// </summary>
	public class MessageNode : TreeNode
	{

		/// <summary>
		/// The identifier, flag and channel stay zero or false, and the database name stays null.
		/// </summary>
		public  MessageNode()
		{
			Text = "Message";
			SignalList = new ArrayList();
		}

		public MessageNode(string sText, string databaseName, uint canId_32bit, bool isExtended, int softwareChannel)
		{
			Text = sText;
			SignalList = new ArrayList();
			_canId_32bit = canId_32bit;
            
			_databaseName = databaseName;
			_isExtended = isExtended;
			_softwareChannel = softwareChannel;
		}

		/// <summary>
		/// Only the channel can change after construction; the other message fields are read-only.
		/// </summary>
		public int SoftwareChannel
		{
			get
			{
				return _softwareChannel;
			}

			set
			{
				 _softwareChannel = value;
			}
		}

		public string DatabaseName
		{
			get
			{
				return _databaseName;
			}
		
		}

		public uint CanId_32bit
		{
			get
			{
				return _canId_32bit;
			}

		}

		public bool IsExtendedId
		{
			get
			{
				return _isExtended;
			}

		}
		public ArrayList SignalList;
        private string _databaseName;
	    private uint _canId_32bit;
		private bool _isExtended;
	    private int _softwareChannel;

	}
}
