/*
 * Describes a hardware module: its type, dispatcher, identity and versions, current status,
 * channel array and online flag. Initialize returns a bool, and OnModuleStatusChanged passes the
 * module and a ModuleStatus to handlers.
 */
using System;
using System.Drawing;
using BRILERO.Module.BaseChannels;
using SelreFen.Application.Core;
using SelreFen.Comm.Dispatcher;

namespace BRILERO.Module.Base
{
    public interface IModule
    {
        event OnModuleStatusChangedEventHandler OnModuleStatusChanged;

        ModuleType ModuleType { get; }

        IDispatcher Dispatcher { get; }

        string Name { get; }

        Image Image { get; }

        String SN { get; }

        iVersion SWVersion { get; }

        iVersion HWVersion { get; }

        ModuleStatus ModuleStatus { get; }

        IChannel[] Channels { get; }

        bool IsOnline { get; }

        bool Initialize();
    }
}
