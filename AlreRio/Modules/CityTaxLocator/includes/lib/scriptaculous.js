/* Blank placeholder of outside code (scriptaculous.js): nothing in the module calls it. */
