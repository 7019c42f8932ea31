using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using HtmlAgilityPack;
using LorveRia;
using LorveRia.Layout;
using LorsaRo.DTO.DigitalSignage;
using SyleTia.Classes;
using SyleTia.Classes.Diagnostics;
using SyleTia.Classes.Helper;
using SyleTia.Classes.UIReader;
using SyleTia.Controls;
using LorsaRo.Extensions;

namespace SyleTia.UIReader
{
    public class XMLHtmlReader
    {
        public XMLHtmlReader()
        {
        }

        public Task<InterfaceDataHolder?> Read_Interface(ContentToDisplay content)
        {
            return Read_Interface(content, null);
        }

        public async Task<InterfaceDataHolder?> Read_Interface(ContentToDisplay content, DeviceProfile? targetProfile)
        {
            InterfaceDataHolder? dataholder = null;
            string createdTag = "uc";
            AppContextParams.NoPrintTaches = string.Empty;
            AppContextParams.LstTaches = string.Empty;
            AppContextParams.LstGuichet = string.Empty;
            AppContextParams.PromptCustomFields = string.Empty;
            try
            {
                BelvarioControlFactory belvarioControlFactory = new BelvarioControlFactory();

                System.Collections.Specialized.NameValueCollection htmlParams = LorsaRo.Extensions.ExtensionString.ParseQueryString(content.Properties, false);

                string contentHtml = content.Content;
                if (contentHtml == "KO" || string.IsNullOrEmpty(contentHtml))
                {
                    return null;
                }

                Int32 index = -1;
                Dictionary<string, Dictionary<string, string>> dicControlExtraParams = new Dictionary<string, Dictionary<string, string>>();
                foreach (var key in htmlParams.AllKeys)
                {
                    if (key != null)
                    {
                        index = key.IndexOf('_');
                        if (index >= 0)
                        {
                            string param1 = key.Substring(0, index).ToLower();
                            string param2 = key.Substring(index + 1).ToLower();

                            if (!dicControlExtraParams.ContainsKey(param2))
                            {
                                dicControlExtraParams[param2] = new Dictionary<string, string>();
                            }
                            string param3 = htmlParams[key];

                            dicControlExtraParams[param2][param1] = param3;
                        }
                        else
                        {
                            if (key.EndsWith("LNG") && string.IsNullOrEmpty(AppContextParams.ForcedLng))
                            {
                                AppContextParams.Lng = htmlParams[key];
                                AppContextParams.Ci = new System.Globalization.CultureInfo(AppContextParams.Lng.ToLower());
                            }
                            else if (!string.IsNullOrEmpty(AppContextParams.ForcedLng) && AppContextParams.Lng != AppContextParams.ForcedLng)
                            {
                                AppContextParams.Lng = AppContextParams.ForcedLng;
                                AppContextParams.Ci = new System.Globalization.CultureInfo(AppContextParams.Lng.ToLower());
                            }
                            if (key.EndsWith("lstTaches"))
                            {
                                AppContextParams.LstTaches = htmlParams[key];
                            }
                            else if (key.EndsWith("lstGuichets"))
                            {
                                AppContextParams.LstGuichet = htmlParams[key];
                            }
                            else if (key.EndsWith("PromptCustomFields", StringComparison.InvariantCultureIgnoreCase))
                            {
                                AppContextParams.PromptCustomFields = htmlParams[key];
                            }
                            else if (key.EndsWith("noPrintTaches"))
                            {
                                AppContextParams.NoPrintTaches = htmlParams[key] ?? string.Empty;
                            }
                        }
                    }
                }

                var iHtmlDoc = new HtmlDocument();

                var swLoad = System.Diagnostics.Stopwatch.StartNew();
                iHtmlDoc.LoadHtml(contentHtml);
                swLoad.Stop();
                UiDiag.Log($"[BUILD-PROF] LoadHtml ms={swLoad.ElapsedMilliseconds} (htmlLen={contentHtml?.Length ?? 0})");

                var tools = new ReaderTools();

                if (iHtmlDoc != null)
                {

                    var maindiv = iHtmlDoc.GetElementbyId("mainpubliccontent");

                    var body = iHtmlDoc.DocumentNode.SelectSingleNode("//body");
                    if (body == null)
                    {
                        return null;
                    }

                    bool useBackgroundZoneColor = body.Attributes["class"] != null ? body.Attributes["class"].Value.Contains("NoUseBackgroundZoneColor") : false;
                    string currentScreenStyle = body.Attributes["style"] != null ? body.Attributes["style"].Value : string.Empty;

                    dataholder = new InterfaceDataHolder(currentScreenStyle);
                        
                    AppContextParams.WidthCoeff = 1;
                    AppContextParams.HeightCoeff = 1;

                    if (WPFStaticTools.DicEntryExistsAndNotEmpty(dataholder.Body_style_attributes, "width"))
                    {
                        if (ExtensionString.TryStrToDouble(dataholder.Body_style_attributes["width"], out AppContextParams.OriginalScreenWidth))
                        {
                            AppContextParams.WidthCoeff = 1;
                        }
                    }
                    if (WPFStaticTools.DicEntryExistsAndNotEmpty(dataholder.Body_style_attributes, "height"))
                    {
                        if (ExtensionString.TryStrToDouble(dataholder.Body_style_attributes["height"], out AppContextParams.OriginalScreenHeight))
                        {
                            AppContextParams.HeightCoeff = 1;
                        }
                    }

                    // Adaptation du layout AVANT le traitement des images et des div enfants,
                    // pour que tous les contrôles soient construits dans le repère logique cible.
                    LayoutTransform? layoutTransform = null;
                    if (targetProfile != null)
                    {
                        try
                        {
                            layoutTransform = LayoutAdapter.ComputeTransform(
                                AppContextParams.OriginalScreenWidth, AppContextParams.OriginalScreenHeight,
                                targetProfile.LogicalWidth, targetProfile.LogicalHeight, LayoutFitStrategy.Stretch);
                            LayoutAdapter.AdaptStyles(dataholder.Body_style_attributes, layoutTransform);
                            PlayerErrorHelper.WriteLogInfo(string.Format(
                                System.Globalization.CultureInfo.InvariantCulture,
                                "[LAYOUT-ADAPT] design {0}x{1} → device {2}x{3} coeff={4:0.###}/{5:0.###} strategy=Stretch identity={6}",
                                AppContextParams.OriginalScreenWidth, AppContextParams.OriginalScreenHeight,
                                targetProfile.LogicalWidth, targetProfile.LogicalHeight,
                                layoutTransform.CoeffX, layoutTransform.CoeffY,
                                layoutTransform.IsIdentity));
                            // Override paramètres globaux APRÈS l'adaptation pour que tous les
                            // contrôles construits ensuite parsent les styles à l'échelle cible.
                            AppContextParams.OriginalScreenWidth = targetProfile.LogicalWidth;
                            AppContextParams.OriginalScreenHeight = targetProfile.LogicalHeight;
                            // Indique que les styles body ont déjà été adaptés.
                            dataholder.LayoutAdapted = true;
                        }
                        catch (ArgumentOutOfRangeException ex)
                        {
                            // design invalide côté source HTML → on retombe sur les valeurs
                            // legacy plutôt que de bloquer le rendu.
                            layoutTransform = null;
                            PlayerErrorHelper.WriteLogInfo($"[LAYOUT-ADAPT] design invalide → fail-open legacy : {ex.Message}");
                        }
                    }

                    if (WindowHelper.GetMainView() is MainView mainView)
                    {
                        //On applique les param body à la viewbase interface
                        mainView.SetSizeProperties();
                        mainView.BelvaLorCurrentScreen?.ApplyBodyTextStyles(dataholder.Body_style_attributes);
                    }

                    int index_cpt = 0;

                    #region span les images enfants de l'attribut DataPanelParent (DataPanel) par webmodel
                    var linkedImgs = maindiv.Descendants("img").Where(n => n.ParentNode == maindiv);
                    foreach (var img in linkedImgs)
                    {
                        string img_domHtml = img.InnerHtml;
                        int img_index = index_cpt++;
                        string img_innerId = $"belvarioImgId_{img_index}";
                        if (img.Attributes.Contains("id"))
                        {
                            img_innerId = img.Attributes["id"].Value;
                        }

                        Dictionary<string, string> dicParams = new Dictionary<string, string>();
                        foreach (HtmlAttribute attr in img.Attributes)
                        {
                            dicParams.Add(attr.Name, attr.Value);
                        }
                        Dictionary<string, string> estilo = tools.ExtractStyleDic(img);

                        if (layoutTransform != null)
                            LayoutAdapter.AdaptStyles(estilo, layoutTransform);

                        var swImg = System.Diagnostics.Stopwatch.StartNew();
                        Control? newControl = belvarioControlFactory.BuildControl(estilo, dicParams, false, useBackgroundZoneColor, img_index.ToString(), img.OuterHtml, img_innerId, (img.Attributes["src"]?.Value ?? string.Empty));
                        swImg.Stop();
                        UiDiag.Log($"[BUILD-PROF] new img type={newControl?.GetType().Name ?? "null"} ms={swImg.ElapsedMilliseconds}");

                        if (newControl != null)
                        {
                            dataholder.AddControl(newControl);
                        }

                        // Yield périodique pour ne pas bloquer le thread d'UI (Dispatcher)
                        // si l'interface contient beaucoup de contrôles.
                        await Task.Yield();
                    }
                    #endregion

                    #region Traitement des div 

                    index_cpt = 0;
                    var alldivs = maindiv.Descendants("div").Where(n => n.ParentNode == maindiv);
                    foreach (var div in alldivs)
                    {

                        string currentInner = string.Empty;
                        string currentInner2 = div.InnerHtml;

                        //attention il faut tester que c'est un UC 
                        //On cherche le htmlmodel
                        bool isUC = false;
                        if (div.InnerHtml.Contains("<" + createdTag))
                        {
                            int ucStart = div.InnerHtml.IndexOf("<" + createdTag, StringComparison.Ordinal);
                            int ucEnd = div.InnerHtml.IndexOf("</" + createdTag, ucStart, StringComparison.Ordinal);
                            if (ucEnd < 0)
                            {
                                ucEnd = div.InnerHtml.Length;
                            }
                            string htmlmodel = div.InnerHtml.Substring(ucStart, ucEnd - ucStart);
                            isUC = true;

                            Dictionary<string, string> dicParams = UsefullCommon.Read_InnerTag(htmlmodel);

                            string BelvarioRandomID = "BelvarioRandomID_" + DateTime.UtcNow.Ticks;
                            if (dicParams.TryGetValue("id", out string? foundId) && foundId != null)
                            {
                                BelvarioRandomID = foundId;
                            }
                            BelvarioRandomID = BelvarioRandomID.ToLower();
                            if (dicControlExtraParams.ContainsKey(BelvarioRandomID))
                            {
                                foreach (string param in dicControlExtraParams[BelvarioRandomID].Keys)
                                {
                                    string param_value = dicControlExtraParams[BelvarioRandomID][param];
                                    dicParams[param] = param_value;
                                }
                            }

                            Dictionary<string, string> estilo = tools.ExtractStyleDic(div);

                            if (layoutTransform != null)
                                LayoutAdapter.AdaptStyles(estilo, layoutTransform);

                            var swUc = System.Diagnostics.Stopwatch.StartNew();
                            Control? newControl = belvarioControlFactory.BuildControl(estilo, dicParams, isUC, useBackgroundZoneColor, index_cpt++.ToString(), "", "", "");
                            swUc.Stop();
                            UiDiag.Log($"[BUILD-PROF] new uc type={newControl?.GetType().Name ?? "null"} ms={swUc.ElapsedMilliseconds}");

                            if (newControl != null)
                            {
                                dataholder.AddControl(newControl);
                            }
                        }
                        else
                        {
                            string div_innerId = $"UnamedDiv_{index_cpt}";
                            if (div.Attributes.Contains("id"))
                            {
                                div_innerId = div.Attributes["id"].Value;
                            }

                            Dictionary<string, string> dicParams = new Dictionary<string, string>();
                            foreach (HtmlAttribute attr in div.Attributes)
                            {
                                dicParams.Add(attr.Name, attr.Value);
                            }
                            Dictionary<string, string> estilo = tools.ExtractStyleDic(div);

                            if (layoutTransform != null)
                                LayoutAdapter.AdaptStyles(estilo, layoutTransform);

                            var swDiv = System.Diagnostics.Stopwatch.StartNew();
                            Control? newControl = belvarioControlFactory.BuildControl(estilo, dicParams, false, useBackgroundZoneColor, index_cpt++.ToString(), div.InnerHtml, div_innerId, "");
                            swDiv.Stop();
                            UiDiag.Log($"[BUILD-PROF] new div type={newControl?.GetType().Name ?? "null"} ms={swDiv.ElapsedMilliseconds}");

                            if (newControl != null)
                            {
                                dataholder.AddControl(newControl);
                            }
                        }

                        // Yield périodique pour ne pas bloquer le thread d'UI (Dispatcher)
                        // si l'interface contient beaucoup de contrôles.
                        await Task.Yield();
                    }
                    #endregion
                }
                else
                {
                    PlayerErrorHelper.WriteLogInfo("InterfaceDataHolder read_Interface Error occured document is null");
                    return null;
                }

                belvarioControlFactory = null;
                dicControlExtraParams = null;
                tools = null;
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("Error occured InterfaceDataHolder read_Interface content:"+content, ex);
                // Les contrôles déjà ajoutés au holder avant l'exception sont disposés
                // avant de renvoyer null.
                if (dataholder?.Controls != null)
                {
                    foreach (Control control in dataholder.Controls)
                    {
                        try { (control as IDisposable)?.Dispose(); }
                        catch (Exception disposeEx)
                        {
                            PlayerErrorHelper.SendError($"Read_Interface : échec Dispose() du contrôle '{control?.GetType().Name}' déjà construit après un échec de parse (A-AVA-082)", disposeEx);
                        }
                    }
                }
                dataholder = null;
#if DEBUG
    Console.WriteLine(ex.Message);
#endif
    }


            return dataholder;
        }
    }
}
