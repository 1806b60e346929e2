/*
 * A tree node that holds an ArrayList of signals under its label. Both constructors start the list
 * empty, and the setter can replace it, including with null.
 */
using System.Collections;
using System.Windows.Forms;

namespace NSDataPresenter
{
	/// <summary>
	/// Summary description for SignalNode.
	/// </summary>
	public class SignalNode : TreeNode
	{
		public  SignalNode()
		{
			Text = "Signals";
			_signalList = new ArrayList();
		}

        public SignalNode(string sText)
        {
            Text = sText;
            _signalList = new ArrayList();
        }
        public ArrayList SignalList
        {
            get
            {
                return _signalList;
            }
            set
            {
                _signalList = value;
                
            }
        }	
            
        private ArrayList _signalList;

        
    }
}
