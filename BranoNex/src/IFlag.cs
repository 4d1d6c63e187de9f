/*
 * Declares operations that set, clear or count down a flag by a string argument, plus a
 * parameterless check of whether it is set.
 */
using System.Windows.Forms;


namespace BranoNex
{
	public interface IFlag
	{
		void SetFlag(string mb);
		void ClearFlag(string mb);
		void CountFlagDown(string mb);
		void AddPermittedMethod(string mb, string declarationsubroutineidentity);
		bool IsFlagSet();
	}
}
