/*
 * Tests the quad-state tree view's inherited check states, its check-state styles and the transfer
 * between them, the bi-state view's cascading checks, and the symbol-string conversions to bytes,
 * hex and Base64. QuadTree builds a four-node tree in a shown form. States reads each node's state
 * in the order menu, form, a, b, and the tests compare that string after each change of checks or
 * style.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ExtraClasses;
using SyveTro;
using TestingCode;
using Xunit;
using State = SyveTro.QuadStateInheritTreeView.CheckedState;
using Style = SyveTro.QuadStateInheritTreeView.QuadStateStyles;

/// <summary>
/// The tree views as another program uses them, and the symbol string encodings.
/// </summary>
public class TreeViewAndSymbolTests
{
    /// <summary>
    /// menu > form > (a, b), in a shown form so that the tree is created.
    /// </summary>
    static QuadStateInheritTreeView QuadTree(Form host)
    {
        QuadStateInheritTreeView tree = new QuadStateInheritTreeView();
        tree.Nodes.QAdd("menu", "Menu", tree);
        tree.Nodes[0].Nodes.QAdd("form", "Menu.Form", tree);
        tree.Nodes[0].Nodes[0].Nodes.QAdd("a", "Menu.Form.A", tree);
        tree.Nodes[0].Nodes[0].Nodes.QAdd("b", "Menu.Form.B", tree);
        host.Controls.Add(tree);
        host.Show();
        return tree;
    }

    static string States(QuadStateInheritTreeView tree)
    {
        TreeNode menu = tree.Nodes[0], form = menu.Nodes[0];
        // Produces a space-separated string such as "Checked MixedChecked MixedChecked UnChecked".
        return string.Join(" ", new[] { menu, form, form.Nodes[0], form.Nodes[1] }.Select(n => tree.getNodeState(n)));
    }

    [Fact]
    public void QuadStateNodesInheritTheirParentsCheck()
    {
        using (Form host = new Form())
        {
            QuadStateInheritTreeView tree = QuadTree(host);
            // In a fresh tree only the root has an explicit state; the others inherit it as
            // MixedUnChecked, and the text list holds only the root, marked with '#'.
            Assert.Equal("UnChecked MixedUnChecked MixedUnChecked MixedUnChecked", States(tree));
            Assert.Equal(new[] { "#Menu" }, tree.getNodeTextList());

            tree.Nodes[0].Checked = true;
            // Checking the root turns every inheriting descendant to MixedChecked.
            Assert.Equal("Checked MixedChecked MixedChecked MixedChecked", States(tree));
            tree.Nodes[0].Nodes[0].Nodes[1].Checked = false;
            // An explicit uncheck makes b plain UnChecked. The list then holds only the explicitly
            // set nodes, with the unchecked one marked by '#'.
            Assert.Equal("Checked MixedChecked MixedChecked UnChecked", States(tree));
            Assert.Equal(new[] { "Menu", "#Menu.Form.B" }, tree.getNodeTextList());
            tree.Nodes[0].Nodes[0].Checked = false;
            // Unchecking form makes it explicit and puts a and b back to inheriting from it, so
            // b's earlier explicit UnChecked becomes MixedUnChecked.
            Assert.Equal("Checked UnChecked MixedUnChecked MixedUnChecked", States(tree));
        }
    }

    [Fact]
    public void EachStyleReadsTheKeysItsOwnWay()
    {
        using (Form host = new Form())
        {
            QuadStateInheritTreeView tree = QuadTree(host);
            tree.Nodes[0].Checked = true;
            tree.QuadStateStyleProperty = Style.BistateNative;
            // In BistateNative only the explicitly checked root is listed, until
            // setBiStateNativeNodeAndChildren checks the root and all of its descendants.
            Assert.Equal(new[] { "Menu" }, tree.getNodeTextList());
            tree.setBiStateNativeNodeAndChildren(true);
            Assert.Equal(new[] { "Menu", "Menu.Form", "Menu.Form.A", "Menu.Form.B" }, tree.getNodeTextList());
            tree.QuadStateStyleProperty = Style.BistateInherited;
            // Under BistateInherited both the list and the root's processed key text are empty.
            Assert.Empty(tree.getNodeTextList());
            Assert.Equal("", tree.getProcessedKeyNodeText(tree.Nodes[0]));
        }
    }

    [Fact]
    public void TheBuiltInTransferTurnsInheritedStatesExplicitAndBack()
    {
        using (Form host = new Form())
        {
            QuadStateInheritTreeView tree = QuadTree(host);
            tree.Nodes[0].Checked = true;
            tree.Nodes[0].Nodes[0].Nodes[1].Checked = false;
            tree.QuadStateStyleProperty = Style.BistateInherited;
            // Switching to BistateInherited without transfer leaves every state unchanged.
            Assert.Equal("Checked MixedChecked MixedChecked UnChecked", States(tree));

            tree.QuadStateStyleProperty = Style.QuadstateInherited;
            // The flag is set while in QuadstateInherited, so the transfer applies on the next
            // switch. Going to BistateNative turns the inherited checks into explicit Checked, and
            // switching back restores the Mixed states.
            tree.useBuiltInTransferMethod = true;
            tree.QuadStateStyleProperty = Style.BistateNative;
            Assert.Equal("Checked Checked Checked UnChecked", States(tree));
            tree.QuadStateStyleProperty = Style.QuadstateInherited;
            Assert.Equal("Checked MixedChecked MixedChecked UnChecked", States(tree));
        }
    }

    [Fact]
    public void BiStateChecksCascadeToAllDescendants()
    {
        using (Form host = new Form())
        {
            BiStateInheritTreeView tree = new BiStateInheritTreeView { CheckBoxes = true };
            tree.Nodes.Add("menu").Nodes.Add("form").Nodes.Add("a");
            tree.Nodes.Add("other");
            host.Controls.Add(tree);
            host.Show();
            TreeNode a = tree.Nodes[0].Nodes[0].Nodes[0];
            // Checking a node checks every descendant but not its sibling. Unchecking form then
            // clears a while menu stays checked.
            tree.Nodes[0].Checked = true;
            Assert.True(a.Checked && tree.Nodes[0].Nodes[0].Checked);
            Assert.False(tree.Nodes[1].Checked);
            tree.Nodes[0].Nodes[0].Checked = false;
            Assert.False(a.Checked);
            Assert.True(tree.Nodes[0].Checked);
        }
    }

    [Fact]
    public void SymbolStringsConvertToHexAndBase64AndBack()
    {
        byte[] bytes = { 0, 10, 61, 255 };
        // Each byte becomes one symbol from myascii256, and Mystringbytes returns the original
        // bytes.
        MyEncryptedSymbolString symbols = new MyEncryptedSymbolString(bytes);
        Assert.Equal("0aZ" + MyEncryptedSymbolString.myascii256[255], symbols.Mystring);
        Assert.Equal(bytes, symbols.Mystringbytes);
        Assert.Equal(symbols.Mystring, new MyEncryptedSymbolString(symbols.MystringBase64, modemysymbolstring.base64).Mystring);
        Assert.Equal(symbols.Mystring, new MyEncryptedSymbolString(symbols.Mystring, modemysymbolstring.base256).Mystring);
        // getHexStringFromSymbolString gives lowercase hex, while ByteArrayToStringBC gives
        // uppercase, and HexStringToByteArray accepts the uppercase form.
        string hex = MyEncryptedSymbolString.getHexStringFromSymbolString(symbols.Mystring);
        Assert.Equal("000a3dff", hex);
        Assert.Equal(symbols.Mystring, MyEncryptedSymbolString.getSymbolStringFromHex(hex));
        Assert.Equal(bytes, MyEncryptedSymbolString.HexStringToByteArray("000A3DFF"));
        Assert.Equal("000A3DFF", MyEncryptedSymbolString.ByteArrayToStringBC(bytes));
    }

    [Fact]
    public void OddHexIsPaddedAndUnknownSymbolsReadAsZero()
    {
        // StringToByteArrayFastest pads odd-length hex with a trailing zero nibble, so "abc" is
        // read as ab c0. A character outside the table converts to 0.
        Assert.Equal(new byte[] { 0xab, 0xc0 }, MyEncryptedSymbolString.StringToByteArrayFastest("abc"));
        Assert.Equal(0, MyEncryptedSymbolString.charToByte('€'));
        // HexStringToByteArray rejects odd-length input, and invalid Base64 throws a
        // FormatException.
        Assert.Throws<ArgumentOutOfRangeException>(() => MyEncryptedSymbolString.HexStringToByteArray("abc"));
        Assert.Throws<FormatException>(() => new MyEncryptedSymbolString("not base64!", modemysymbolstring.base64));
    }
}
