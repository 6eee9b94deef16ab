using com.lanmevel.wm.lorvirex;
using com.lanmevel.wm.component;
using com.lanmevel.wm.toolkit;
using com.lanmevel.wm.toolkit.ui;
using org.json.me;

namespace com.lanmevel.wm.lorvirex
{
    /// <summary>
    /// Related-content view: action items, then the related items of type 3, then a button shown
    /// when some items were left out.
    /// </summary>
    public class ViewMoreLikeThis : AppDataView
    {
        private View bv;
        private MoreLikeThisItem rate;
        private TextView textMoreLikeThis;

        public ViewMoreLikeThis(JSONObject jo): base(jo, 1)
        {
            titleBar = new TitleBar(jo.optString("name", ""), width);
            bv = new View(width, 0);
            ssvContents = new ShadowScrollView(width, 0, NONE);
            menuBar = new MenuBar(width, 16, -1);
            setLayout(new SimpleLayout());
            addSubview(titleBar);
            addSubview(bv);
            textMoreLikeThis = new TextView(App.getString(
                30), App.fontDefaultBig);
            textMoreLikeThis.setMarginTop(10);
            textMoreLikeThis.setX(App.VIEW_MARGIN_LEFT);
            textMoreLikeThis.setFgColor(-1);
            addSubview(textMoreLikeThis);
            addSubview(ssvContents);
            addSubview(menuBar);
            onData(jo);
        }

        override public void onData(JSONObject jo)
        {
            bv.removeAllSubviews();
            bv.setHeight(0);
            bv.setAutoSize(VERTICAL);
            bv.setBgColor(unchecked((int)0xff424242));
            bv.setLayout(new SimpleLayout());
            bv.addSubview(new MoreLikeThisItem(width, 20,
                viewData));
            rate = new MoreLikeThisItem(width, 22,
                viewData);
            bv.addSubview(rate);
            // The favourite action is offered only when the item is not already a favourite.
            if(!App.isFavorite(jo))
            {
                bv.addSubview(new MoreLikeThisItem(width,
                    14, viewData));
            }
            bv.update();
            JSONArray ja = new JSONArray();
            JSONArray moreLikeThis = viewData.optJSONArray("moreLikeThis");
            int count = 0;
            if(moreLikeThis != null)
            {
                count = moreLikeThis.Length;
            }
            int textHeight = 0;
            textMoreLikeThis.setVisible(count > 0);
            if (count > 0)
            {
                textHeight = textMoreLikeThis.getHeight();
            }
            // The list takes whatever height the title, actions, heading and soft-key bar leave.
            ssvContents.setHeight(height - TitleBar.HEIGHT - bv.getHeight() -
                textHeight - MenuBar.HEIGHT);
            ssvContents.clearContent();
            ssvContents.setMarginLeft(4);
            if(count > 0)
            {
                int contentWidth = ssvContents.getContentWidth();
                int count2 = 0;
                for(int i = 0; i < count ; i++)
                {
                    // An entry that cannot be read as an object is skipped and leaves the others
                    // unaffected.
                    try
                    {
                        JSONObject item = moreLikeThis.getJSONObject(i);
                        int type = item.optInt("type");
                        if (type == 3)
                        {
                            ja.put(item);
                            count2++;
                        }
                    }
                    catch (JSONException)
                    {
                    }
                }
                if (count2 > 0)
                {
                    ShadowView sv = new ShadowView(contentWidth);
                    sv.bind(ja, 0, 1000);
                    ssvContents.addSubview(sv);

                    // The button appears only when some entries were filtered out, and only if at
                    // least one type 3 item was shown.
                    if (count2 < moreLikeThis.Length)
                    {
                        ssvContents.addSubview(new View(0, 10));
                        ActionButton ab = new ActionButton(
                            26,
                            viewData);
                        ab.setX(App.VIEW_MARGIN_LEFT);
                        ssvContents.addSubview(ab);
                    }
                }
            }
            update();
            // Focus moves to the first focusable item after each rebuild, since the old items were
            // removed.
            Component cmp = getFirstFocusableLeaf();
            if (cmp != null)
            {
                setFocusTo(cmp);
            }
            base.onData(jo);
        }
    }
}
