site.menu = ["Search", "Download"];
