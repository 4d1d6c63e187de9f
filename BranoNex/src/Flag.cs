using System;
using System.Collections.Generic;

namespace BranoNex
{
  public class Flag : IFlag
  {
    /*
      This class facilitates the use of a flag to control event handling routines.

      The reason to use the Flag class is to avoid an event being repeated when 
      a control is updated programatically.

      The Flag class contains references to methods that are permitted to set, clear or count down the flag.
    */

    // countdownvalueinitialiser sets up the width of the guard to prevent unintended CLEAR. 
    private readonly int countdownvalueinitialiser;
    // Only a caller that gives this declarationmethodidentity may add methods that are 
    // permitted to set/clear the flag.
    private readonly string declarationmethodidentity;
    /// <summary>
    /// The flag counts as set while this is above zero; each allowed count-down takes one off. With
    /// an initialiser of 3, three CountFlagDown calls clear it.
    /// </summary>
    private int flagcount = 0;

    // A list of the methods (routines) that are permitted to edit the flag.
    private List<string> PermittedMethods = new List<string>();

    // Constructor for the Flag Class, that instantiates a named flag and a guard width.
    public Flag(int _countdownvalueinitialiser, string _declarationmethodidentity)
    {
      countdownvalueinitialiser = _countdownvalueinitialiser;
      declarationmethodidentity = _declarationmethodidentity;
    }

    public void SetFlag(string methodbase_getcurrentmethod)
    {
      // Ignore methods that are not permitted to set or clear this flag.
      if (!PermittedMethods.Contains(methodbase_getcurrentmethod)) return;

        // Setting always resets to the full width, even if the flag was already partly counted
        // down.
        flagcount = countdownvalueinitialiser;
    }

    public void ClearFlag(string methodbase_getcurrentmethod)
    {
      // Ignore methods that are not permitted to set or clear this flag.
      if (!PermittedMethods.Contains(methodbase_getcurrentmethod)) return;

        flagcount = 0;
    }

    public void CountFlagDown(string methodbase_getcurrentmethod)
    {
      // Ignore methods that are not permitted to set or clear this flag.
      if (!PermittedMethods.Contains(methodbase_getcurrentmethod)) return;

        // Stops at zero, so extra count-downs leave the flag clear and never negative.
        flagcount = (flagcount > 0) ? flagcount - 1 : flagcount;
    }

    /// <summary>
    /// Permission is granted only when the given identity matches the one fixed in the constructor.
    /// A mismatch is ignored silently, and adding the same method twice just creates a duplicate
    /// entry.
    /// </summary>
    public void AddPermittedMethod(string methodbase_getcurrentmethod, 
                                             string declarationsubroutineidentity)
    {
      // Allow the sub with the same declarationmethodidentifier to add methods to the list of methods that are 
      // permitted to set or clear the flag.
      if (declarationsubroutineidentity == declarationmethodidentity)
      PermittedMethods.Add(methodbase_getcurrentmethod);
    }

    public bool IsFlagSet()
    {
      return flagcount > 0;
    }
  }
}
