/*
 * Builds the subscriptions page from the "packages" array in App.appData. update clears the scroll
 * view and fills two blocks. The first lists the paid packages the user already has, or shows a
 * no-subscription message. The second lists monthly packages without access, each with its price
 * and a subscribe button carrying the package JSON, and is added only when there are any. Because
 * update starts from clearContent, it can run again without duplicating rows.
 */
using System;
using org.json.me;
using com.lanmevel.wm.toolkit.ui;
using com.lanmevel.wm.component;

namespace com.lanmevel.wm.lorvirex
{
    public class ViewSubscription : AppDataView
    {
	    public ViewSubscription() : base(App.appData, TYPE_NORMAL)
	    {
            titleBar = new TitleBar(App.getString(App.MENU_OPTION_SUBSCRIPTIONS), width);

            ssvContents = new ShadowScrollView(width, height - TitleBar.HEIGHT - MenuBar.HEIGHT, Component.BOTTOM);
            ssvContents.setY(TitleBar.HEIGHT);
            ssvContents.setScrollStepY(ssvContents.getHeight() >> 2);

            menuBar = new MenuBar(width, App.BUTTON_BACK, App.MENU_OPTION_HELP);
            menuBar.setFgColor(App.BLACK);

            addSubview(titleBar, Component.TOP);
            addSubview(ssvContents);
            addSubview(menuBar, Component.BOTTOM);

            update();
	    }

	    public override void update()
	    {
            ssvContents.clearContent();
            ssvContents.setFgColor(App.BLACK);

            // A JSONException, such as a missing "packages" array or an entry without "status" or
            // "type", stops the build before either block is added, which leaves the page empty.
            try
            {
                JSONArray ja = App.appData.getJSONArray("packages");
                int bw = ssvContents.getContentWidth();

                View vService = new View(bw, 0);
                vService.setMargins(4, 4, 0, 0);
                vService.setLayout(new SimpleLayout(Component.VERTICAL, 2));
                vService.setAutoSize(Component.VERTICAL);

                TextView tvTitle = new TextView(App.getString(App.SUBSCRIPTIONS_CURRENT), App.fontDefaultBig, bw - App.TITLE_MARGIN_LEFT);
                tvTitle.setFgColor(App.LIGHT_BLUE);
                tvTitle.setX(App.TITLE_MARGIN_LEFT);
                vService.addSubview(tvTitle);

                View vPackages = new ShadowView(bw, true);
                vPackages.setMargins(4, 4, 0, 0);
                vPackages.setLayout(new SimpleLayout(Component.VERTICAL, 2));
                vPackages.setAutoSize(Component.VERTICAL);

                int iCntService = 0;
                int iCntPackage = 0;

                for (int i = 0; i < ja.Length; i++)
                {
                    JSONObject jo = ja.getJSONObject(i);
                    int status = jo.getInt("status");
                    String type = jo.getString("type");
                    int price = jo.optInt("price", 0);
                    // Only packages with access and a price above 0 are listed as current, so a
                    // free package with access appears in neither block.
                    if (status == App.ACCESS_YES && price > 0)
                    {
                        iCntService++;
                        TextView tvService = new TextView(jo.optString("name"), App.fontDefaultNormal, bw - App.VIEW_MARGIN_LEFT);
                        tvService.setX(App.VIEW_MARGIN_LEFT);
                        vService.addSubview(tvService);
                    }
                    else if (status == App.ACCESS_NO && type.Equals("MONTHLY"))
                    {
                        // The monthly heading is added once, just before the first monthly
                        // package.
                        if (iCntPackage == 0)
                        {
                            tvTitle = new TextView(App.getString(App.SUBSCRIPTIONS_MONTHLY), App.fontDefaultBig, bw - App.TITLE_MARGIN_LEFT);
                            tvTitle.setFgColor(App.LIGHT_BLUE);
                            tvTitle.setX(App.TITLE_MARGIN_LEFT);
                            vPackages.addSubview(tvTitle);
                        }
                        iCntPackage++;

                        View vPackage = new View(bw, 0);
                        vPackage.setAutoSize(Component.VERTICAL);
                        vPackage.setMargins(6, 0, App.VIEW_MARGIN_LEFT, App.VIEW_MARGIN_RIGHT);
                        
                        TextView tvPrice = new TextView(App.priceToString(jo.optInt("price")), App.fontDefaultNormal);
                        tvPrice.setFgColor(App.LIGHT_BLUE);

                        // The name gets the row width minus the price width and a 4-pixel gap,
                        // which keeps it clear of the price placed at the right.
                        int w = vPackage.getContentWidth() - 4 - tvPrice.getWidth();
                        TextView tvPackage = new TextView(jo.optString("name"), App.fontDefaultNormal, w);

                        vPackage.addSubview(tvPackage, Component.LEFT);
                        vPackage.addSubview(tvPrice, Component.RIGHT | Component.BOTTOM);
                        vPackages.addSubview(vPackage);

                        ActionButton ab = new ActionButton(App.ACTION_CONFIRM_SUBSCRIBE, jo, App.getString(App.BUTTON_SUBSCRIBE));
                        ab.setX(App.VIEW_MARGIN_LEFT);
                        vPackages.addSubview(ab);
                    }
                }

                if (iCntService == 0)
                {
                    TextView tvMessage = new TextView(App.getString(App.SUBSCRIPTIONS_NO_CURRENT), App.fontDefaultNormal, bw - App.VIEW_MARGIN_LEFT);
                    tvMessage.setX(App.VIEW_MARGIN_LEFT);
                    vService.addSubview(tvMessage);
                }

                ssvContents.addSubview(vService);
                // An empty monthly block is never added, so its heading and shadow appear only
                // when at least one package was found.
                if (iCntPackage > 0)
                    ssvContents.addSubview(vPackages);
            }
            catch (JSONException) {}

            base.update();
	    }
    }
}
