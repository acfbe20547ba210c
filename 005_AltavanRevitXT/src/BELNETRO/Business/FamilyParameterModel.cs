/*
 * Empty model class with only a parameterless constructor and no state.
 */
namespace Altavan.RevitXT.BELNETRO.Business
{
    public class FamilyParameterModel
    {
        public FamilyParameterModel()
        {
        }
    }
}
