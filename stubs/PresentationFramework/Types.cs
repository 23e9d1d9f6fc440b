// Stand-in for WPF's PresentationFramework, which Mono lacks. Entity Framework reads every type of
// Flow.exe to build its model; under Mono that fails unless the WPF types named by the fields of
// the About box (and of the window that shows it) resolve. WPF does not run here: these types are
// empty, and the About box itself is only followed through the code.
namespace System.Windows
{
    public class Window
    {
    }
}

namespace System.Windows.Controls
{
    public class UserControl
    {
    }

    public class Border
    {
    }

    public class Button
    {
    }

    public class TextBlock
    {
    }

    public class Image
    {
    }
}
