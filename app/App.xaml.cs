/*
 * Registers the PLCs listed in the application settings with PlcNetwork, then builds the program
 * through Bootstrapper and shows the main window. If a command-line argument is given, the first
 * one is opened as a file through the presenter.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows;
using PlcDevices;

namespace JaldeMex.Automation.SoMachineBasic.UI
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            foreach (var plc in PlcsOf("AttachedPlcs"))
                PlcNetwork.Add(PlcNetwork.Attached, new Plc { Reference = plc[0], Name = plc[1] });
            foreach (var plc in PlcsOf("NetworkPlcs"))
                PlcNetwork.Add(PlcNetwork.Network, new Plc { Reference = plc[0], Name = plc[1], IpAddress = plc[2] });

            var presenter = Bootstrapper.Run();
            new MainWindow(presenter).Show();
            if (e.Args.Length > 0)
                presenter.OpenFile(new FileInfo(e.Args[0]), true);
        }

        /// <summary>
        /// Splits a setting into entries on ';' and each entry into fields on ','. For example,
        /// "R1,Pump;R2,Fan" yields ["R1","Pump"] and ["R2","Fan"]. A missing setting yields no
        /// entries. Each network entry must have three fields, because its IP address is read at
        /// index 2 and a shorter entry throws.
        /// </summary>
        private static IEnumerable<string[]> PlcsOf(string setting)
        {
            return (ConfigurationManager.AppSettings[setting] ?? string.Empty)
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(plc => plc.Split(','));
        }
    }
}
