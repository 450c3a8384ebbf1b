/*
 * Supplies the shared services for the "Ioc" test collection. TestWindow logs hotkey calls. Three
 * IInitializable types each append their class name to one static list when run, and one of them
 * reports failure. The fixture configures Ioc.Default once for every test class in that
 * collection.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.WIC.DeskMan.Common.Interfaces;
using Windows.Foundation;
using Xunit;

namespace DeskMan.Tests
{
    /// <summary>
    /// A main window that records the hotkey calls made on it.
    /// </summary>
    public class TestWindow : IBaseWindow
    {
        public List<(string Call, int Id, uint Modifiers, uint Vk)> Calls { get; } = new();

        public IntPtr Hwnd => IntPtr.Zero;

        public event TypedEventHandler<object, int> Hotkey;

        public bool RegisterHotKey(int hotKeyId, uint fsModifiers, uint vk)
        {
            Calls.Add(("register", hotKeyId, fsModifiers, vk));
            return true;
        }

        public bool UnregisterHotKey(int hotKeyId)
        {
            Calls.Add(("unregister", hotKeyId, 0, 0));
            return true;
        }
    }

    public class RecordingInitializable : IInitializable
    {
        /// <summary>
        /// The list is static, so all three subclasses write to the same list. Tests clear it and
        /// then read it to learn the call order.
        /// </summary>
        public static readonly List<string> Order = new();

        protected virtual bool Result => true;

        public bool Initialize()
        {
            // GetType gives the runtime subclass name, not RecordingInitializable.
            Order.Add(GetType().Name);
            return Result;
        }
    }

    public class FirstInitializable : RecordingInitializable { }

    public class FailingInitializable : RecordingInitializable
    {
        protected override bool Result => false;
    }

    public class LastInitializable : RecordingInitializable { }

    /// <summary>
    /// Ioc.Default can be configured once per process; this does it as App does, with the
    /// collection registered in itself.
    /// </summary>
    public class IocFixture
    {
        public TestWindow Window { get; } = new TestWindow();

        public IocFixture()
        {
            var services = new ServiceCollection()
                .AddSingleton<IBaseWindow>(_ => Window)
                .AddSingleton<FirstInitializable>()
                .AddSingleton<FailingInitializable>()
                .AddSingleton<LastInitializable>();
            // The collection is registered as a singleton of its own type before the provider is
            // built, so resolved code can reach the registrations themselves.
            services.AddSingleton(services);
            Ioc.Default.ConfigureServices(services.BuildServiceProvider());
        }
    }

    [CollectionDefinition("Ioc")]
    public class IocCollection : ICollectionFixture<IocFixture> { }
}
