using SYTAVAN;
using NordeTia;
using NordeTia.Data;

namespace NordeTia.Scenes
{
}
