/*
 * Exercises custom input controls, each hosted through TestDb.Host for its using block. The check
 * and radio controls must report TRUE or FALSE as Text from whichever inner box is checked. The
 * multi-check box must list its checked items separated by |. The numeric box must refuse both
 * assigned text and typed keys that break its sign, decimal, digit and operator limits.
 */
using System.Windows.Forms;
using Xunit;
using ZalveTor;

// The tests create WinForms controls, which must not be built on several threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class ZalveTorTests
    {
        /// <summary>
        /// Exposes the protected OnKeyPress; Press only raises the event and never inserts the
        /// character, so Text stays as set.
        /// </summary>
        class KeyBox : NumericTextBox
        {
            // True when the key is dropped.
            public bool Press(char c)
            {
                KeyPressEventArgs e = new KeyPressEventArgs(c);
                OnKeyPress(e);
                return e.Handled;
            }
        }

        [Fact]
        public void RadioButtonTextFollowsTheCheckedButton()
        {
            icRadioButton rb = new icRadioButton();
            using (TestDb.Host(rb))
            {
                rb.Checked = true;
                Assert.Equal("TRUE", rb.Text);

                ((RadioButton)rb.Controls.Find("NoButton", true)[0]).Checked = true;
                // Checking the inner NoButton clears the outer Checked and Text.
                Assert.False(rb.Checked);
                Assert.Equal("FALSE", rb.Text);

                ((RadioButton)rb.Controls.Find("YesButton", true)[0]).Checked = true;
                Assert.Equal("TRUE", rb.Text);
            }
        }

        [Fact]
        public void MultiCheckBoxTextListsTheCheckedItems()
        {
            icMultiCheckBox mcb = new icMultiCheckBox();
            mcb.Items.Add("A");
            mcb.Items.Add("B");
            mcb.Items.Add("C");
            // Text assigned before Load is kept until the boxes exist (under Mono, creating the
            // window reads Text too).
            mcb.Text = "c | a";
            Assert.Equal("c | a", mcb.Text);
            using (TestDb.Host(mcb))
            {
                // Once hosted, c | a checks A and C regardless of case and spaces, and Text reads
                // A||C.
                Assert.Equal("A||C", mcb.Text);

                foreach (Control ctrl in mcb.Controls)
                {
                    if (ctrl.Text == "B")
                        ((CheckBox)ctrl).Checked = true;
                }
                Assert.Equal("A|B|C", mcb.Text);

                // Assigning c unchecks A, leaving C.
                mcb.Text = "c";
                Assert.Equal("C", mcb.Text);
            }
        }

        [Fact]
        public void MultiCheckBoxWithoutItemsShowsTheAssignedText()
        {
            icMultiCheckBox mcb = new icMultiCheckBox();
            using (TestDb.Host(mcb))
            {
                mcb.Text = "INV-7";
                // With no items to check, assigned text is kept as it is.
                Assert.Equal("INV-7", mcb.Text);
            }
        }

        [Fact]
        public void CheckBoxTextFollowsTheInnerBox()
        {
            icCheckBox cb = new icCheckBox();
            using (TestDb.Host(cb))
            {
                cb.Checked = true;
                ((CheckBox)cb.Controls[0]).Checked = false;
                // Unchecking the inner box clears the outer Checked and Text.
                Assert.False(cb.Checked);
                Assert.Equal("FALSE", cb.Text);
            }
        }

        [Fact]
        public void NumericTextBoxRefusesAssignedTextItMustNotTake()
        {
            NumericTextBox box = new NumericTextBox();
            box.AllowNegative = false;
            box.MaxDecimals = 2;
            box.MaxDigits = 3;

            // Fits the limits: three digits before the point and two after.
            box.Text = "123.45";
            Assert.Equal("123.45", box.Text);

            // Each breaks one limit: a minus sign, three decimals, four digits, a letter, an
            // operator; the last accepted text stays.
            foreach (string bad in new string[] { "-1", "1.234", "1234", "12a", "1+2" })
            {
                box.Text = bad;
                Assert.Equal("123.45", box.Text);
            }

            box.AllowNegative = true;
            box.AllowOperators = true;
            box.Text = "-1.5*20";
            Assert.Equal("-1.5*20", box.Text);
        }

        [Fact]
        public void NumericTextBoxDropsKeysItMustNotTake()
        {
            KeyBox box = new KeyBox();
            box.AllowNegative = false;
            box.MaxDecimals = 1;
            box.MaxDigits = 3;
            box.Text = "12.5";
            // Since Press leaves Text alone, each key is judged against 12.5 at this caret.
            box.SelectionStart = box.Text.Length;

            Assert.True(box.Press('6'));    // a second decimal
            Assert.True(box.Press('x'));
            Assert.True(box.Press('.'));
            // At the start, the minus is refused while negatives are off, but 3 would make 312.5,
            // still three digits, so it passes.
            box.SelectionStart = 0;
            Assert.True(box.Press('-'));
            Assert.False(box.Press('3'));   // 312.5
            Assert.False(box.Press('\b'));

            box.AllowNegative = true;
            Assert.False(box.Press('-'));
        }
    }
}
