var site = { name: "Core.Web example" };
