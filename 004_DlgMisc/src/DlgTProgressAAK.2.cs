using System.Windows;
using Fendavel.MSystemHlp;
using MVShared.MView.Helper;

namespace DlgMisc
{
}
