/*
 * Lets a type report which user output type constant it stands for.
 */
using ZMouseUI.WpfInfrastructure;

namespace QuasaNo.Models.CompositeOutputActions
{
    public interface IUserOutputType
    {
        UiConstants.UserOutputType UserOutputType { get; }
    }
}
