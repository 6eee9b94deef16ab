/*
 * Shows a dialog of favorites split into three sections, with paging, and can offer to add one
 * given item to the favorites. The constructor picks the starting section from the item's type,
 * builds the bars and calls setSectionIndex, which calls onData to rebuild everything. Left and
 * right keys switch sections, star and pound change pages, and each of these goes through
 * setSectionIndex again. The fields contentToAdd, currentSectionIndex and currentPage hold the
 * state between rebuilds. onData reads them and updates contentToAdd and the paging fields.
 */
using System;
using org.json.me;
using com.lanmevel.wm.toolkit.ui;
using com.lanmevel.wm.component;

namespace com.lanmevel.wm.lorvirex
{
    public class ViewFavorites : AppDataView
    {
        /// <summary>
        /// types and names share one order and are both indexed by the section index, so every
        /// section value must lie between 0 and 2.
        /// </summary>
        public static readonly int[] types = { App.CONTENT_TYPE_LIVE_VIDEO, App.CONTENT_TYPE_LIVE_AUDIO, App.CONTENT_TYPE_VIDEO_CLIPS };
        public static readonly String[] names = { App.getString(App.MENU_MAIN_TV), App.getString(App.MENU_MAIN_RADIO), App.getString(App.MENU_MAIN_CLIPS) };
        /// <summary>
        /// This is the section that matches the item being offered, and it is the only section
        /// where the add prompt appears.
        /// </summary>
        private int initailSectionIndex;
        private int currentSectionIndex;
        private int totalPage;
        private int currentPage;

        /// <summary>
        /// This is the item offered for adding. It is set to null once the item is already a
        /// favorite, so the prompt is not built again.
        /// </summary>
        private JSONObject contentToAdd;

        public ViewFavorites(JSONObject contentToAdd) : base(contentToAdd, TYPE_DIALOG) 
        {
            this.contentToAdd = contentToAdd;

            initailSectionIndex = App.SECTION_CLIPS;
            
            if (this.contentToAdd != null)
            {
                // When the type is missing it defaults to video clips, so the dialog opens on the
                // Clips section.
                int type = this.contentToAdd.optInt("type", App.CONTENT_TYPE_VIDEO_CLIPS);
                
                if (type == App.CONTENT_TYPE_LIVE_VIDEO)
                {
                    initailSectionIndex = App.SECTION_TV;
                }
                else if (type == App.CONTENT_TYPE_LIVE_AUDIO)
                {
                    initailSectionIndex = App.SECTION_RADIO;
                }
            }

            titleBar = new TitleBar(App.getString(App.DIALOG_FAVES_TITLE), width);

            navigateBar = new NavigateBar(width, initailSectionIndex);

            menuBar = new MenuBar(width, App.ACTION_NONE, App.BUTTON_CLOSE_FAVES);
            ssvContents = new ShadowScrollView(width, 0, NONE);

            setLayout(new SimpleLayout());
            addSubview(titleBar);
            addSubview(ssvContents);
            addSubview(navigateBar);
            addSubview(menuBar);

            // Paging starts at page 1 of 1, and onData recomputes totalPage whenever the section
            // has any items.
            totalPage = 1;
            currentPage = 1;

            setSectionIndex(initailSectionIndex);
        }

        private void setSectionIndex(int index) {
            currentSectionIndex = index;
            navigateBar.setIndex(index);

            //IMPORTANT：onData can cause self to re-draw
            onData(contentToAdd);
        }

        public override void onData(JSONObject jo)
        {
            // French locales put " - " between the section name and the title, and other locales
            // use a single space.
            titleBar.setText(names[currentSectionIndex] + (App.LOCALE.StartsWith("fr") ? " - " : " ") + App.getString(App.DIALOG_FAVES_TITLE));

            // The scroll view takes the height that is left after the title, navigation and menu
            // bars.
            ssvContents.setHeight(height - TitleBar.HEIGHT - NavigateBar.HEIGHT - MenuBar.HEIGHT);
            ssvContents.clearContent();
            
            int w = ssvContents.getContentWidth();

            if (jo == null)
            {
                // A null argument falls back to the item passed to the constructor.
                jo = contentToAdd;
            }
            
            if (jo != null)
            {
                if (App.isFavorite(jo))
                {
                    // Once the item is a favorite, clearing it means later rebuilds skip the
                    // prompt in every section.
                    contentToAdd = null;
                }
                else if (initailSectionIndex == currentSectionIndex)
                {
                    // The prompt is built only on the starting section. Other sections leave
                    // contentToAdd as it is, so moving back to the starting section shows the
                    // prompt again.
                    contentToAdd = jo;

                    int iconMarginLeft = App.VIEW_MARGIN_LEFT >> 1;
                    int iconMarginRight = App.VIEW_MARGIN_RIGHT >> 1;

                    View viewChangeFavorite = new View(w, 0);
                    viewChangeFavorite.setMargins(2, 0, 0, 0);

                    ActionButton btnAdd = new ActionButton(App.BUTTON_ADD_TO_FAVES, contentToAdd, App.getString(App.BUTTON_ADD));
                    String confirmMsg = App.replaceString(App.getString(App.DIALOG_ADD_TO_FAVES_TEXT), "<x>", "\"" + contentToAdd.optString("name") + "\"");

                    // The text takes the row width minus the two half margins, the 2-pixel left
                    // margin and the Add button's width.
                    TextView tvChangeFavorite = new TextView(confirmMsg, App.fontDefaultNormal, w - iconMarginLeft - 2 - btnAdd.getWidth() - iconMarginRight);
                    tvChangeFavorite.setFgColor(App.WHITE);

                    View categoryDivider = new View(w, 2);
                    categoryDivider.setBgColor(App.WHITE);

                    // The row height is 4 + the taller of text and button + 2 + the divider
                    // height. For example, a 30-pixel text, a 24-pixel button and a 2-pixel
                    // divider give a row 38 pixels high.
                    viewChangeFavorite.setHeight(4 + Math.Max(tvChangeFavorite.getHeight(), btnAdd.getHeight()) + 2 + categoryDivider.getHeight());

                    tvChangeFavorite.setLocation(iconMarginLeft, 0);
                    viewChangeFavorite.addSubview(tvChangeFavorite);

                    // The button sits flush right and bottom-aligned, 2 pixels above the divider.
                    btnAdd.setLocation(w - iconMarginRight - btnAdd.getWidth(), viewChangeFavorite.getHeight() - btnAdd.getHeight() - 2 - categoryDivider.getHeight());
                    viewChangeFavorite.addSubview(btnAdd);

                    viewChangeFavorite.addSubview(categoryDivider, BOTTOM);

                    ssvContents.addSubview(viewChangeFavorite);
                }

            }

            int type = types[currentSectionIndex];

            JSONArray contentArray = App.getFavesByType(type);

            int numResults = contentArray.Length;

            if (numResults > 0)
            {
                // This is a ceiling division. With NUMBER_PER_PAGE at 5, 11 favorites give 2 + 1 =
                // 3 pages, and 10 favorites give exactly 2.
                totalPage = numResults / App.NUMBER_PER_PAGE + ((numResults % App.NUMBER_PER_PAGE == 0) ? 0 : 1);

                // Deleting favorites can shrink the list, so the current page is pulled back to
                // the last page that still exists.
                if (currentPage > totalPage)
                {
                    currentPage = totalPage;
                }
                ShadowView viewContainer = new ShadowView(w);

                // Only the current page is bound, starting at (currentPage - 1) * NUMBER_PER_PAGE.
                viewContainer.bind(contentArray, (currentPage - 1) * App.NUMBER_PER_PAGE, App.NUMBER_PER_PAGE);

                ssvContents.addSubview(viewContainer);

                if(totalPage > 1) {
                    ssvContents.addSubview(new PageBar(w, currentPage, totalPage, -1));
                }
                // The left soft key offers Delete only while the section has items to delete.
                menuBar.setSoftKeyLeft(App.BUTTON_DELETE);
            } 
            else
            {
                menuBar.setSoftKeyLeft(App.ACTION_NONE);
            }
            
            this.update();


            // Focus is set after update() so that the newly built content can be found as a
            // focusable leaf.
            Component firstNode = getFirstFocusableLeaf();
            
            if (firstNode != null)
            {
                setFocusTo(firstNode);
            }

            base.onData(jo);
        }

        public override int onKeyPressed(int keyCode)
        {
            setValid(false);

            switch (keyCode)
            {       
                case KeyConstants.VK_LEFT:
                    // With three sections, adding 2 modulo 3 steps back by one and wraps around,
                    // so section 0 goes to 2.
                    setSectionIndex((currentSectionIndex + 2) % types.Length);
                    keyCode = KeyConstants.CONSUMED;
                    break;

                case KeyConstants.VK_RIGHT:
                    setSectionIndex((currentSectionIndex + 1) % types.Length);
                    keyCode = KeyConstants.CONSUMED;
                    break;

                case KeyConstants.VK_CLEAR:
                case KeyConstants.VK_SOFT2:
                    App.dismissDialog();
                    keyCode = KeyConstants.CONSUMED;
                    break;

                case KeyConstants.VK_SOFT1:
                    // Delete acts only while the list has focus. The key is consumed even when the
                    // selection is not a content list item.
                    if (ssvContents.isFocused())
                    {
                        Component selectedComponent = ssvContents.getActiveLeafComponent();

                        if (selectedComponent != null && selectedComponent is ContentListItem)
                        {
                            JSONObject selectedContent = ((ContentListItem)selectedComponent).getActionData();
                            App.actionHandler(App.BUTTON_DELETE, selectedContent);
                        }
                        keyCode = KeyConstants.CONSUMED;
                    }
                    break;

                case KeyConstants.VK_STAR:
                    if (currentPage > 1)
                    {
                        currentPage--;
                        // Calling setSectionIndex with the same index rebuilds the section at the
                        // new page.
                        setSectionIndex(currentSectionIndex);
                        keyCode = KeyConstants.CONSUMED;
                    }
                    break;


                case KeyConstants.VK_POUND:
                    if (currentPage < totalPage)
                    {
                        currentPage++;
                        setSectionIndex(currentSectionIndex);
                        keyCode = KeyConstants.CONSUMED;
                    }
                    break;

                
            }
            // Keys handled here arrive at the base view as CONSUMED.
            return base.onKeyPressed(keyCode);
        }
    }
}
