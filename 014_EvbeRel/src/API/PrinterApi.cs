/*
 * Lists the printers installed on the machine. getPrinters also flags which one is the default. It
 * does this by pointing a single PrinterSettings at each name in turn and reading
 * IsDefaultPrinter.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;

namespace EvbeRel.API
{
    public static class PrinterApi
    {

        public static List<PrinterViewModel> getPrinters()
        {
            PrinterSettings settings = new PrinterSettings();
            List<PrinterViewModel> printerViewModels = new List<PrinterViewModel>();
            System.Collections.IEnumerable printers = PrinterSettings.InstalledPrinters;

            printers.OfType<String>().ToList().ForEach(w =>
              {
                  // IsDefaultPrinter answers for the current PrinterName, so it must be set before
                  // the read on the next line.
                  settings.PrinterName = w;
                  printerViewModels.Add(new PrinterViewModel { IsDefaultPrinterName = settings.IsDefaultPrinter, PrinterName = w });
              });

            return printerViewModels;
        }

        public static List<string> Printers()
        {
            // Returns names only, with no default flag.
            return PrinterSettings.InstalledPrinters.OfType<string>().ToList();
        }
    }
    public class PrinterViewModel
    {
        public string PrinterName { get; set; }
        public bool IsDefaultPrinterName { get; set; }

    }
}
