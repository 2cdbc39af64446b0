/*
 * Builds the report and its preview on a worker thread. The cover page and every inspection page
 * are filled on parallel threads, then the inspection documents are appended to the cover page
 * behind page breaks. The result is saved at the report path, converted to XPS through Word, and
 * shown in the preview control. Every control change goes through the application dispatcher.
 * numTemplate numbers the XPS files: each preview is written to a new file, and the file numbered
 * one lower is closed and deleted first. If an exception reaches Remplir, the replacement control
 * is shown, and UpdateEncours is cleared in both cases.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Threading;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using Microsoft.Office.Interop.Word;
using Novacode;
using Application = System.Windows.Application;
using WordApplication = Microsoft.Office.Interop.Word.Application;
using Document = Microsoft.Office.Interop.Word.Document;
using Paragraph = Novacode.Paragraph;

namespace WeldaTix.ViewModel
{
    class CreationEtApercuThread
    {
        private List<PageInspectionThread> listeInspection;
        private PageDeGardeThread pageDeGarde;
        private string cheminRapport;
        private MainViewModel mainViewModel;
        /// <summary>
        /// Suffix of the next XPS file name; it starts from the preview model's value and goes up
        /// by one after each preview.
        /// </summary>
        private Int32 numTemplate;
        private ApercuViewModel apercuViewModel;

        //doc final
        public DocX Rapport;

        /// <summary>
        /// Copies references from the preview model once; later reassignment of those model
        /// properties is not seen, except XpsDoc, which is read and written through
        /// apercuViewModel.
        /// </summary>
        public CreationEtApercuThread(ApercuViewModel apercuViewModel)
        {
            this.pageDeGarde = apercuViewModel.PageDeGarde;
            this.listeInspection = apercuViewModel.ListeInspection;
            this.cheminRapport = apercuViewModel.CheminRapport;
            this.mainViewModel = apercuViewModel.MainViewModel;
            this.numTemplate = apercuViewModel.NumTemplate;
            this.apercuViewModel = apercuViewModel;
        }

        /// <summary>
        /// Dispatcher.Invoke blocks this thread until the UI thread has run each delegate, so the
        /// controls are updated before UpdateEncours is cleared.
        /// </summary>
        public void Remplir()
        {
            try
            {
                // A failure while building the report or its preview shows the replacement
                // control instead of the preview.
                RemplirTemplate();
                // The preview is converted from the file RemplirTemplate has just saved, so this
                // step must come second.
                ApercuDocumentXPS(cheminRapport);
                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    mainViewModel.MainWindow.Rapport.RapportApercu.waitApercuRapport.Visibility = Visibility.Hidden;
                    mainViewModel.MainWindow.Rapport.RapportApercu.apercuRapport.Visibility = Visibility.Visible;
                });

                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    mainViewModel.RapViewModel.ApercuViewModel.UpdateEncours = false;
                });
            }
            catch
            {
                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    mainViewModel.MainWindow.Rapport.RapportApercu.waitApercuRapport.Visibility = Visibility.Hidden;
                    mainViewModel.MainWindow.Rapport.RapportApercu.remplaceApercuRapport.Visibility = Visibility.Visible;
                });

                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    mainViewModel.RapViewModel.ApercuViewModel.UpdateEncours = false;
                });
            }
        }

        /// <summary>
        /// Every page thread is joined inside CreerPagesDuRapport, so all pages are filled before
        /// any of them is merged.
        /// </summary>
        public void RemplirTemplate()
        {
            CreerPagesDuRapport();

            Rapport = pageDeGarde.PageDeGardeDocx;

            Paragraph paragraphTemporaire;
            foreach (var page in listeInspection)
            {
                // A throwaway paragraph anchors the page break and is then removed, so each
                // inspection document is inserted after a page break.
                paragraphTemporaire = Rapport.InsertParagraph();
                paragraphTemporaire.InsertPageBreakBeforeSelf();
                Rapport.RemoveParagraph(paragraphTemporaire);

                Rapport.InsertDocument(page.InspectionTemporaire);
            }

            // Saved at cheminRapport, the same path ApercuDocumentXPS opens in Word.
            Rapport.SaveAs(cheminRapport);
        }

        /// <summary>
        /// Starts one thread for the cover page and one per inspection page, then waits for all of
        /// them. With an empty inspection list, only the cover page thread runs.
        /// </summary>
        private void CreerPagesDuRapport()
        {
            //créer les threads pour chaque pages du rapport
            var listeThreadCreationDocument = new List<Thread>();

            listeThreadCreationDocument.Add(new Thread(pageDeGarde.Remplir));


            foreach (var page in listeInspection)
            {
                listeThreadCreationDocument.Add(new Thread(page.Remplir));
            }

            foreach (var thread in listeThreadCreationDocument)
            {
                // Set before Start, so the page code runs under the application's chosen culture
                // from its first line.
                thread.CurrentUICulture=CultureInfo.CreateSpecificCulture(((App) Application.Current).CultureCurrent);
                thread.Start();
            }

            foreach (var thread in listeThreadCreationDocument)
            {
                thread.Join();
            }
        }

        public void ApercuDocumentXPS(string Filename)
        {

            // For a report saved as C:\r\rapport.docx with numTemplate 2, the preview file is
            // C:\r\rapport2.xps.
            string tempFileName = Path.GetDirectoryName(Filename) + "\\" + Path.GetFileNameWithoutExtension(Filename) + numTemplate + ".xps";

            
            System.Windows.Application.Current.Dispatcher.Invoke((Action)delegate //permet de changer le thread sur lequel est fait cette fonction
            {
                // The viewer lets go of the previous document before FermerFichierXPS closes that
                // document's package during the conversion.
                mainViewModel.MainWindow.Rapport.RapportApercu.apercuRapport.Document = null;
            }, null);
            
            ConvertWordDocToXPSDoc(Filename, tempFileName);

            // Kept in the preview model so that the next preview's FermerFichierXPS can find this
            // package by its Uri.
            apercuViewModel.XpsDoc = new XpsDocument(tempFileName, FileAccess.Read);

            System.Windows.Application.Current.Dispatcher.Invoke((Action)delegate
            {
                mainViewModel.MainWindow.Rapport.RapportApercu.apercuRapport.Document = apercuViewModel.XpsDoc.GetFixedDocumentSequence();
            }, null);

            // After this increment, the next call to FermerFichierXPS(numTemplate) subtracts one
            // and so targets the file just shown.
            numTemplate++;
        }

        /// <summary>
        /// Starts Word, opens the saved report, exports it as XPS at resultFilePath, then closes
        /// the document and quits Word. Every error along the way is only traced, so this method
        /// returns normally even when no export took place.
        /// </summary>
        private void ConvertWordDocToXPSDoc(string sourceFilePath, string resultFilePath)
        {
            object SourceFile = sourceFilePath;


            try
            {
                // paramètres du document xps résultant
                WdExportFormat ExportFormat = WdExportFormat.wdExportFormatXPS;
                Boolean OpenAfterExport = false;
                WdExportOptimizeFor OptimizeFor = WdExportOptimizeFor.wdExportOptimizeForOnScreen;
                WdExportRange Range = WdExportRange.wdExportAllDocument;
                // Word reads From and To only for a page-range export; here the whole document is
                // exported.
                int From = 0;
                int To = 0;
                WdExportItem Item = WdExportItem.wdExportDocumentContent;
                Boolean IncludeDocProps = true;
                Boolean KeepIRM = false;
                WdExportCreateBookmarks CreateBookmarks = WdExportCreateBookmarks.wdExportCreateWordBookmarks;
                Boolean DocStructureTags = true;
                Boolean BitmapMissingFonts = true;
                Boolean UseISO19005_1 = false;
                // déclaration des variables objets de word
                WordApplication appWord = null;
                Document doc = null;

                // Releases and deletes the previous preview file before Word starts.
                FermerFichierXPS(numTemplate);

                try
                {
                    // If Word cannot start, appWord stays null. The Open call below then throws
                    // and is traced, doc stays null, and nothing is exported.
                    appWord = new WordApplication();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Erreur : " + ex);
                }

                try
                {
                    try
                    {
                        // The two flags are ConfirmConversions and ReadOnly, both false.
                        doc = appWord.Documents.Open(ref SourceFile, false, false);
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine("Erreur : " + ex);
                    }
                    if (doc != null) //on force l'ouverture du fichier puis la sauvegarde en temporaire
                    {
                        try
                        {
                            doc.ExportAsFixedFormat(
                                resultFilePath,
                                ExportFormat, OpenAfterExport,
                                OptimizeFor, Range, From, To,
                                Item, IncludeDocProps, KeepIRM,
                                CreateBookmarks, DocStructureTags,
                                BitmapMissingFonts, UseISO19005_1);
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.Trace.WriteLine("Erreur : " + ex);
                        }
                    }
                }
                finally
                {
                    // The document is closed before Word quits, and both references are dropped so
                    // the collections below can release them.
                    if (doc != null)
                    {
                        doc.Close();
                        doc = null;
                    }

                    if (appWord != null)
                    {
                        appWord.Quit();
                        appWord = null;
                    }

                    // Two rounds of collection and finalization let the runtime release the Word
                    // COM wrappers that are no longer referenced.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                    GC.WaitForPendingFinalizers();

                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Erreur : " + ex);
            }
        }

        /// <summary>
        /// Does nothing for 0. Otherwise it targets the file numbered numTemplate - 1; with 3, that
        /// is rapport2.xps. The package opened from XpsDoc is closed so the file can be deleted,
        /// and then it is removed from the PackageStore.
        /// </summary>
        public void FermerFichierXPS(int numTemplate)
        {
            if (numTemplate != 0)
            {
                var tempFileName = Path.GetDirectoryName(cheminRapport) + "\\" + Path.GetFileNameWithoutExtension(cheminRapport) + (numTemplate - 1) + ".xps";

                try
                {
                    var uri = apercuViewModel.XpsDoc.Uri;
                    var package = PackageStore.GetPackage(uri);
                    package.Close();

                    File.Delete(tempFileName);

                    PackageStore.RemovePackage(uri);



                }
                catch (Exception ex)
                {
                    // A failure is only traced, and the XPS file may stay on disk.
                    System.Diagnostics.Trace.WriteLine("Probleme suppression fichier xps : " + ex);
                }
            }
        }
    }
}
