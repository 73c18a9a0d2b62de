using SYTAVAN;
using NordeTia;

namespace NordeTia.Scenes
{
}
