/*
 * Carries the UiCalculatedParameterDefinitionModel that resulted from a value change to event
 * handlers.
 */
using Altavan.RevitXT.BELNETRO.Models;
using System.Windows.Forms;

namespace Altavan.RevitXT.BELNETRO.Forms
{
    public class ValueChangedEventArgs
    {
        public UiCalculatedParameterDefinitionModel NewModel { get; set; }
        public ValueChangedEventArgs(UiCalculatedParameterDefinitionModel model)
        {
            NewModel = model;
        }
    }
}
