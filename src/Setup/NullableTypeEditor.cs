/*
 * Provides a modal property-grid editor that creates or removes a setup entry named after the
 * edited property. When the value is null, it asks whether to create the entry and returns the new
 * entry on yes. Otherwise it returns the current entry, or null if the user confirms removal of
 * the entry and its children.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;


namespace Tormera.Devices.DataCollection.ADR.Setup
{
    class NullableTypeEditor : UITypeEditor
    {
        /// <summary>
        /// Modal style makes the property grid show an ellipsis button that calls EditValue.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) { return UITypeEditorEditStyle.Modal; }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            ISetupObjectCollection owner = context.Instance as ISetupObjectCollection;
            object valueToReturn = null;
            if (value == null)
            {
                if (MessageBox.Show("Do you want to create an item?", "Create Item?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    owner.CreateIfNotPresent(context.PropertyDescriptor.Name);
                    valueToReturn = owner[context.PropertyDescriptor.Name];
                }
            }
            else
            {
                if (owner != null)
                {
                    // The owner's current entry is read back before the prompt, so declining
                    // returns the stored entry rather than the value passed in.
                    valueToReturn = owner[context.PropertyDescriptor.Name];
                    if (MessageBox.Show("Do you want to remove this item and all its children?", "Remove Item?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        owner.Remove(context.PropertyDescriptor.Name);
                        valueToReturn = null;
                    }
                }
            }
            return valueToReturn;
        }
    }
}
