using System.Windows.Forms;

namespace NSDataPresenter
{
	/// <summary>
	/// Summary description for SignalLeafNode.
	/// </summary>
	public class SignalLeafNode : TreeNode
	{
			/// <summary>
			/// Placeholder text, used until a name is given through the other constructor.
			/// </summary>
			public SignalLeafNode() 
		{
			Text = "SignalLeaf";
		}
        public SignalLeafNode(string sText)
        {
            Text = sText;
        }
	}
}
