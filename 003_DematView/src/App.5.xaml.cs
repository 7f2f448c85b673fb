using Valderel.Core.Forms;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Demat.View {
  public partial class App:ValderelApplication {
  }
}
